/*
 * Command-line example that builds a project from connection arguments, checks that it can
 * connect, and generates class definitions from the database. It prints those definitions as XML,
 * then writes three generated code files for each class into the output folder and echoes each
 * one's result. It exits with 2 on a usage error, 1 when it cannot connect and 0 otherwise.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using FireStarter.BO.Definitions;
using FireStarter.BO.Generation;
using FireStarter.BO.Xml;
using Microsoft.CSharp;

namespace FireStarter.Example
{
    /// <summary>
    /// Generates class definitions from a database, prints them as XML, and writes each class's
    /// stub, generated partial class and example grid control into a folder.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Six arguments are required and a seventh is an optional port, so "MySql host db user
            // pw out" gives an empty port.
            if (args.Length < 6)
            {
                Console.Error.WriteLine("usage: FireStarter.Example.exe vendor server database user password outputFolder [port]");
                Console.Error.WriteLine("vendor: MySql, PostgreSql, Firebird, SqlServer, Oracle or Access");
                return 2;
            }
            DefProject project = new DefProject();
            project.Initialise();
            DefDatabaseConfig databaseConfig = new DefDatabaseConfig();
            databaseConfig.Vendor = args[0];
            databaseConfig.Server = args[1];
            databaseConfig.Database = args[2];
            databaseConfig.Username = args[3];
            databaseConfig.Password = args[4];
            // args[6] is the seventh argument. When it is missing, the port is an empty string
            // rather than null.
            databaseConfig.Port = args.Length > 6 ? args[6] : "";
            // The config is attached to the project before generation, because Generate receives
            // only the project.
            project.ProjectSettings.DatabaseConfig = databaseConfig;
            project.ProjectSettings.DefaultAssembly.AssemblyName = "Generated.BO";
            project.ProjectSettings.PascalCaseClassName = true;
            project.ProjectSettings.FormFieldsPopulateAll = true;
            project.ProjectSettings.GridColumnsPopulateAll = true;

            string message;
            // This returns before anything is generated or written when the connection test fails.
            if (!databaseConfig.TestConnection(out message))
            {
                Console.Error.WriteLine("Cannot connect: " + message);
                return 1;
            }
            // Generate fills project.Classes, so it must run before the XML is printed and before
            // the loop below reads the classes.
            new GenerateDefFromDatabase(project).Generate();
            Console.WriteLine(XmlWriterClassDefs.CreateClassDefXml(project));

            string folder = args[5];
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(folder);
            CodeDomProvider provider = new CSharpCodeProvider();
            CodeGeneratorOptions options = new CodeGeneratorOptions();
            // For each class the stub goes to ClassName, the generated part to ClassName.Def and
            // the grid control to ClassNameGridControl. The grid control is placed in the
            // Generated.UI namespace.
            foreach (DefClass defClass in project.Classes)
            {
                string className = defClass.ClassName;
                Console.WriteLine(new CodeDomBoClassStub(provider, defClass).GenerateCode(Path.Combine(folder, className), options, true, true));
                Console.WriteLine(new CodeDomBoClass(provider, defClass).GenerateCode(Path.Combine(folder, className + ".Def"), options, false, true));
                Console.WriteLine(new CodeDomUiGrid(provider, "Generated.UI", className + "GridControl", defClass)
                    .GenerateCode(Path.Combine(folder, className + "GridControl"), options, true, true));
            }
            return 0;
        }
    }
}
