using System;
using System.IO;
using System.CodeDom;
using System.CodeDom.Compiler;

namespace FireStarter.BO.Generation
{
    ///<summary>
    /// Provides behaviours for generating code with the CodeDom library
    ///</summary>
    internal abstract class CodeDomBase
    {
        protected CodeDomProvider _codeDomProvider;
        private const string _defaultfileCommentContent = "This class was auto-generated for use with the Habanero Enterprise Framework.";

        ///<summary>
        /// Initialises the CodeDomBase object and specifies the provider the object will use
        /// to generate the code
        ///</summary>
        ///<param name="codeDomProvider">The provider to be used when generating the code</param>
        public CodeDomBase(CodeDomProvider codeDomProvider)
        {
            _codeDomProvider = codeDomProvider;
        }

        ///<summary>
        /// Generates the code in the form of a compile unit, which will then be applied to a specified
        /// code generator; called internally from the GenerateCode() method
        ///</summary>
        ///<returns>A code compile unit</returns>
        protected abstract CodeCompileUnit GetCodeCompileUnit();

        ///<summary>
        /// Creates a file at the specified path with the code generated
        ///</summary>
        ///<param name="fileName">The name of the file, which will also be the name of the class.  This should be a valid C# class name.</param>
        ///<param name="codeGeneratorOptions">The options to be used by the code generator for formatting the file</param>
        ///<returns>The full file name of the created file</returns>
        public string GenerateCode(string fileName, CodeGeneratorOptions codeGeneratorOptions, bool abortIfExists, bool removeAutoComment)
        {
            string filePath;
            if (_codeDomProvider.FileExtension[0] == '.')
            {
                filePath = fileName + _codeDomProvider.FileExtension;
            } else
            { //FileExtension presumably == "cs"
                filePath = fileName + "." + _codeDomProvider.FileExtension;
            }
            if (abortIfExists && File.Exists(filePath))
            {
                return filePath;
            }
            StringWriter writer = new StringWriter();
            IndentedTextWriter indentedTextWriter = new IndentedTextWriter(writer, "    ");
            CodeCompileUnit compileUnit = GetCodeCompileUnit();
            _codeDomProvider.GenerateCodeFromCompileUnit(compileUnit, indentedTextWriter, codeGeneratorOptions);
            string fileContents = writer.ToString();
            indentedTextWriter.Close();
            if (removeAutoComment)
            {
                fileContents = RemoveAutoComment(fileContents);
            }
            fileContents = RemoveEmptyComments(fileContents);
            File.WriteAllText(filePath, fileContents);
            return filePath;
        }

        /// <summary>
        /// Builds the comment string for the file containing the auto generated class
        ///  so that it contains the default message as well as the passed in comment
        /// </summary>
        /// <param name="comment">The comment to add</param>
        /// <returns></returns>
        protected static string BuildFileComment(string comment)
        {
            if (comment.Length > 0)
            {
                comment = _defaultfileCommentContent + Environment.NewLine + comment;
            } else
            {
                comment = _defaultfileCommentContent;
            }
            comment = "------------------------------------------------------------------------------" + Environment.NewLine +
                      " " + comment;
            comment = comment + Environment.NewLine + " ------------------------------------------------------------------------------";
            return comment;
        }

        /// <summary>
        /// The namespace of a class in the given assembly: a null assembly name falls back to
        /// "Classes"; an empty one does not and yields an empty namespace.
        /// </summary>
        protected static string GetNamespaceName(string assemblyName)
        {
            return assemblyName ?? "Classes";
        }

        ///<summary>
        /// Ensures that the classNamespace passed in has the specified assembly imported
        ///</summary>
        ///<param name="classNamespace">The namespace for which the imports are being checked</param>
        ///<param name="assemblyName">The assembly that must be imported in this namespace</param>
        protected static void EnsureAssemblyImported(CodeNamespace classNamespace, string assemblyName)
        {
            if (assemblyName.Length > 0)
            {
                bool hasAssemblyImport = HasNamespaceImport(classNamespace, assemblyName);
                if (!hasAssemblyImport)
                {
                    classNamespace.Imports.Add(new CodeNamespaceImport(assemblyName));
                }
            }
        }

        ///<summary>
        /// Determines whether the classNamepace has the specified assembly imported
        ///</summary>
        ///<param name="classNamespace">The namespace in which to check</param>
        ///<param name="assembly">The assembly to check for</param>
        ///<returns>Returns whether the assembly has been imported in this namespace</returns>
        protected static bool HasNamespaceImport(CodeNamespace classNamespace, string assembly)
        {
            bool hasAssemblyImport = false;
            foreach (CodeNamespaceImport nameSpaceImport in classNamespace.Imports)
            {
                if (nameSpaceImport.Namespace == assembly)
                {
                    hasAssemblyImport = true;
                    break;
                }
            }
            return hasAssemblyImport;
        }

        ///<summary>
        /// Applies the specified region name to members starting with the firstMember and ending
        /// with the lastMember.  If the firstMember is null, the method terminates prematurely.
        ///</summary>
        ///<param name="firstMember">The first member to apply the region name to</param>
        ///<param name="lastMember">The last member to apply the region name to</param>
        ///<param name="regionName">The name of the region</param>
        protected static void CreateRegion(CodeTypeMember firstMember, CodeTypeMember lastMember, string regionName)
        {
            if (firstMember != null)
            {
                firstMember.StartDirectives.Add(new CodeRegionDirective(CodeRegionMode.Start, regionName));
                lastMember.EndDirectives.Add(new CodeRegionDirective(CodeRegionMode.End, ""));
            }
        }

        ///<summary>
        /// Removes the auto generated comment in the string, which is essentially the
        /// "//-----..." area at the top of the file, in order to view prettier class comments
        ///</summary>
        ///<param name="fileContents">The string provided for modification</param>
        ///<returns>Returns the string with the removed auto generated comments</returns>
        private static string RemoveAutoComment(string fileContents)
        {
            string lineStart = "//------------------------------------------------------------------------------";
            lineStart += System.Environment.NewLine;
            lineStart += "// <auto-generated>";

            if (fileContents.StartsWith(lineStart))
            {
                string lineEnd = "// </auto-generated>" + System.Environment.NewLine;
                lineEnd += "//------------------------------------------------------------------------------";
                lineEnd += System.Environment.NewLine;

                int pos = fileContents.IndexOf(lineEnd);
                if (pos > 0)
                {
                    pos += lineEnd.Length;
                    fileContents = fileContents.Remove(0, pos);
                }
            }
            return fileContents;
        }

        private static string RemoveEmptyComments(string fileContents)
        {
            fileContents = fileContents.Replace(Environment.NewLine + "// " + Environment.NewLine, Environment.NewLine + Environment.NewLine);
            return fileContents;
        }
    }
}
