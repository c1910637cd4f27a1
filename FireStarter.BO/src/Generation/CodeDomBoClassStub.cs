using System.CodeDom;
using System.CodeDom.Compiler;
using System.Reflection;
using FireStarter.BO.Definitions;

namespace FireStarter.BO.Generation
{
    ///<summary>
    /// Generates a stub (partial) class for the specified <see cref="DefClass"/>;
    /// which is later fleshed out by the <see cref="CodeDomBoClass"/>
    ///</summary>
    internal class CodeDomBoClassStub : CodeDomBase
    {
        ///<summary>
        /// The <see cref="DefClass"/> object for which to generate the
        /// stub (partial) class
        ///</summary>
        protected readonly DefClass _defClass;

        ///<summary>
        /// Initialises a new stub (partial) class generator which uses the specified
        /// <see cref="CodeDomProvider"/> when generating code and generates the
        /// code from the specified <see cref="DefClass"/>
        ///</summary>
        ///<param name="codeDomProvider">The <see cref="CodeDomProvider"/> to
        /// use when generating code</param>
        ///<param name="defClass">The <see cref="DefClass"/> for which to
        /// generate the stub (partial) class</param>
        public CodeDomBoClassStub(CodeDomProvider codeDomProvider, DefClass defClass)
            : base(codeDomProvider)
        {
            _defClass = defClass;
        }

        ///<summary>
        /// See <see cref="CodeDomBase.GetCodeCompileUnit"/>
        ///</summary>
        ///<returns>Returns a code compile unit</returns>
        protected override CodeCompileUnit GetCodeCompileUnit()
        {
            return GetClassStubPartialCompileUnit("");
        }

        /// <summary>
        /// Generates a class stub or partial class file with the specified comment
        /// at the top; (the class stub is just an empty class that exists in the standard
        /// <see cref="CodeDomProvider"/> generated file; the partial class is the other
        /// class that exists alongside the class stub so that both can be linked together for
        /// useage.
        /// </summary>
        /// <param name="comment">The comment to be included above the class</param>
        /// <returns></returns>
        protected CodeCompileUnit GetClassStubPartialCompileUnit(string comment)
        {
            CodeNamespace classNamespace;
            CodeTypeDeclaration classType;
            return GetClassStubPartialCompileUnit(comment, false, out classNamespace, out classType);
        }

        protected CodeCompileUnit GetClassStubPartialCompileUnit(string comment, bool includeSuperclass, out CodeNamespace classNamespace, out CodeTypeDeclaration classType)
        {
            CodeCompileUnit compileUnit = new CodeCompileUnit();
            string namespaceName = GetNamespaceName(_defClass.AssemblyName);
            classNamespace = new CodeNamespace(namespaceName);
            classNamespace.Imports.Add(new CodeNamespaceImport("System"));
            classNamespace.Imports.Add(new CodeNamespaceImport("Habanero.BO"));
            compileUnit.Namespaces.Add(classNamespace);

            // The caller's comment is wrapped in a dashed banner with the default generator text.
            comment = BuildFileComment(comment);

            classNamespace.Comments.Clear();
            classNamespace.Comments.Add(new CodeCommentStatement(comment));
            // The empty comment line becomes "// ", which the base class later replaces with a
            // blank line.
            classNamespace.Comments.Add(new CodeCommentStatement(""));
            classType = new CodeTypeDeclaration(_defClass.ClassName);
            classNamespace.Types.Add(classType);

            if (includeSuperclass)
            {

                DefSuperClassDesc superClassDesc = _defClass.SuperClassDesc;

                // Throws if the class has no super class description when includeSuperclass is
                // true.
                bool hasSuperClass = (superClassDesc.HasSuperClass);
                string superClassName = null;
                string superClassAssemblyName = null;

                if (hasSuperClass)
                {
                    DefClass superClass = superClassDesc.SuperClass;
                    // A super class flagged but not resolvable is treated as absent, falling back
                    // to BusinessObject.
                    hasSuperClass = !(superClass == null);
                    if (hasSuperClass)
                    {
                        superClassName = superClass.ClassName;
                        superClassAssemblyName = GetNamespaceName(superClass.AssemblyName);
                    }
                }

                if (!hasSuperClass)
                {
                    superClassName = "BusinessObject";
                    superClassAssemblyName = "Habanero.BO";
                }
                classType.BaseTypes.Add(superClassName);
                // The import is added without a duplicate check; for Habanero.BO it repeats the
                // import added above.
                classNamespace.Imports.Add(new CodeNamespaceImport(superClassAssemblyName));
            }
            classType.TypeAttributes = TypeAttributes.Public;
            classType.IsClass = true;
            // Partial, so this stub can be combined with the separately generated class body.
            classType.IsPartial = true;

            return compileUnit;
        }
    }
}
