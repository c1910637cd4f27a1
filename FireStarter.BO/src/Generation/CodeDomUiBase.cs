/*
 * Builds a CodeDOM compile unit for a UI class stub tied to one class definition; subclasses take
 * the namespace and class from GetUiStubCompileUnit and add members to them. The unit has one
 * namespace named after the UI assembly, or "UiControls" when none is given. It imports System,
 * Habanero.BO and the namespace derived from the defined class's assembly, and it carries a file
 * comment. It holds a public, non-partial class that derives from UserControlWin and implements
 * IFormControl, and each base type's namespace is imported through EnsureAssemblyImported.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Reflection;
using FireStarter.BO.Definitions;

namespace FireStarter.BO.Generation
{
    internal class CodeDomUiBase : CodeDomBase
    {
        private readonly string _uiAssemblyName;
        private readonly string _uiClassName;
        protected readonly DefClass _defClass;

        public CodeDomUiBase(CodeDomProvider codeDomProvider, string uiAssemblyName, string uiClassName, DefClass defClass)
			: base(codeDomProvider)
        {
            _uiAssemblyName = uiAssemblyName;
            _uiClassName = uiClassName;
            _defClass = defClass;
        }

        protected override CodeCompileUnit GetCodeCompileUnit()
		{
            // The plain stub passes an empty comment through BuildFileComment like any other.
            return GetUiStubCompileUnit("");
        }

        protected CodeCompileUnit GetUiStubCompileUnit(string comment)
        {
            CodeNamespace ctrlNamespace;
            CodeTypeDeclaration classType;
            // Drops the namespace and class outputs for callers that need only the unit.
            return GetUiStubCompileUnit(comment, out ctrlNamespace, out classType);
        }

        protected CodeCompileUnit GetUiStubCompileUnit(string comment, out CodeNamespace classNamespace, out CodeTypeDeclaration classType)
        {
            CodeCompileUnit compileUnit = new CodeCompileUnit();
            var assemblyName = _uiAssemblyName ?? "UiControls";
            classNamespace = new CodeNamespace(assemblyName);
            classNamespace.Imports.Add(new CodeNamespaceImport("System"));

            classNamespace.Imports.Add(new CodeNamespaceImport("Habanero.BO"));
            classNamespace.Imports.Add(new CodeNamespaceImport(GetNamespaceName(_defClass.AssemblyName)));
            compileUnit.Namespaces.Add(classNamespace);

            comment = BuildFileComment(comment);
            classNamespace.Comments.Clear();
            // The namespace gets the built comment followed by an empty comment line.
            classNamespace.Comments.Add(new CodeCommentStatement(comment));
            classNamespace.Comments.Add(new CodeCommentStatement(""));

            classType = new CodeTypeDeclaration(_uiClassName);
            classType.TypeAttributes = TypeAttributes.Public;
            classType.IsClass = true;
            classType.IsPartial = false;
            classNamespace.Types.Add(classType);

            // Base types are kept in the order added, so the base class UserControlWin comes
            // before the interface, as C# requires.
            AddBaseType(classNamespace, classType, "UserControlWin", "Habanero.UI.Win");
			AddBaseType(classNamespace, classType, "IFormControl", "Habanero.UI.Base");

			return compileUnit;
        }

		private void AddBaseType(CodeNamespace classNamespace, CodeTypeDeclaration classType, string baseClassName, string baseClassAssembly)
		{
			classType.BaseTypes.Add(baseClassName);
			EnsureAssemblyImported(classNamespace, baseClassAssembly);
        }
    }
}
