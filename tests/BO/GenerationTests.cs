using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using FireStarter.BO.Definitions;
using FireStarter.BO.Generation;
using FireStarter.BO.Xml;
using FireStarter.CodeGeneration;
using FireStarter.Tests.SchemaInfo;
using Habanero.Base;
using Habanero.BO.ClassDefinition;
using Microsoft.CSharp;
using MySqlConnector;
using Xunit;

namespace FireStarter.Tests.BO
{
    /// <summary>
    /// Generating class definitions from a database, and XML, code and model classes from them.
    /// </summary>
    public class GenerationTests
    {
        private static DefProject ProjectOnTestDatabase(string tableNamePrefix, bool pascalCase)
        {
            using (LoaderTests.OpenWithSchema(LoaderTests.MySqlConnection())) { }
            MySqlConnectionStringBuilder settings = new MySqlConnectionStringBuilder(LoaderTests.MySqlConnection().ConnectionString);
            DefProject project = new DefProject();
            project.Initialise();
            DefDatabaseConfig databaseConfig = new DefDatabaseConfig();
            databaseConfig.Vendor = "MySql";
            databaseConfig.Server = settings.Server;
            databaseConfig.Port = settings.Port.ToString();
            databaseConfig.Database = settings.Database;
            databaseConfig.Username = settings.UserID;
            databaseConfig.Password = settings.Password;
            project.ProjectSettings.DatabaseConfig = databaseConfig;
            project.ProjectSettings.DefaultAssembly.AssemblyName = "Shop.BO";
            project.ProjectSettings.TableNamePrefix = tableNamePrefix;
            project.ProjectSettings.PascalCaseClassName = pascalCase;
            project.ProjectSettings.FormFieldsPopulateAll = true;
            project.ProjectSettings.GridColumnsPopulateAll = true;
            return project;
        }

        private static int[] Counts(DefProject project)
        {
            return project.Classes.SelectMany(c => new[] { c.Properties.Count, c.Relationships.Count, c.PrimaryKey.DefKeyProperties.Count,
                c.Uis.Count, c.Uis.Sum(u => u.UiForm.FormTabs[0].FormColumns[0].FormFields.Count), c.Uis.Sum(u => u.UiGrid.GridColumns.Count) })
                .Concat(new[] { project.Classes.Count }).ToArray();
        }

        [Fact]
        public void Generate_FromMariaDb_BuildsTheClassesOnceAndFailsOnABadConnection()
        {
            DefProject project = ProjectOnTestDatabase("", true);
            Assert.True(new GenerateDefFromDatabase(project).Generate());

            DefClass customer = project.Classes.Single(c => c.ClassName == "Customer");
            DefClass line = project.Classes.Single(c => c.ClassName == "OrderLine");
            DefClass product = project.Classes.Single(c => c.ClassName == "Product");
            Assert.Equal("Shop.BO", customer.AssemblyName);
            Assert.Equal("orderline", line.TableName);
            DefProperty name = DefinitionTests.Prop(customer, "Name");
            Assert.Equal("String", name.PropertyTypeName);
            Assert.True(name.Compulsory);
            Assert.True(name.PropRule.HasRule);
            Assert.Equal("50", name.PropRule.CurrentParameters.Single(p => p.Key == "maxLength").Value);
            Assert.False(DefinitionTests.Prop(customer, "Note").Compulsory);
            Assert.Equal("new", DefinitionTests.Prop(customer, "Status").DefaultValue);
            Assert.Equal("Int32", DefinitionTests.Prop(customer, "Rating").PropertyTypeName);
            Assert.Equal("3", DefinitionTests.Prop(customer, "Rating").DefaultValue);
            Assert.Equal(new[] { "ProdCode", "ProdVersion" }, product.PrimaryKey.DefKeyProperties.Select(k => k.PropertyName).ToArray());
            Assert.False(customer.PrimaryKey.IsObjectID);

            DefRelationship toProduct = line.Relationships.Single(r => r.RelationshipName == "Product");
            Assert.Same(product, toProduct.RelatedClass);
            Assert.Equal(new[] { "ProdCode -> ProdCode", "ProdVersion -> ProdVersion" }, toProduct.RelationshipProperties.Select(p => p.Description).ToArray());
            Assert.Same(customer, line.Relationships.Single(r => r.RelationshipName == "Customer").RelatedClass);
            DefRelationship lines = customer.Relationships.Single();
            Assert.Equal("OrderLines", lines.RelationshipName);
            Assert.Equal(Cardinality.Multiple, lines.Cardinality);
            Assert.Same(customer, DefinitionTests.Prop(line, "CustomerID").LookupListSource.LookupClass);
            DefUi ui = customer.Uis.Single();
            Assert.Equal(new[] { "Name", "Note", "Rating", "Status" },
                ui.UiForm.FormTabs[0].FormColumns[0].FormFields.Select(f => f.PropertyName).OrderBy(n => n).ToArray());
            Assert.Equal(4, ui.UiGrid.GridColumns.Count);

            int[] counts = Counts(project);
            Assert.True(new GenerateDefFromDatabase(project).Generate());
            Assert.Equal(counts, Counts(project));

            project.ProjectSettings.DatabaseConfig.Password = "wrong";
            string message;
            Assert.False(project.ProjectSettings.DatabaseConfig.TestConnection(out message));
            Assert.NotEmpty(message);
            Assert.False(new GenerateDefFromDatabase(project).Generate());
        }

        [Theory]
        [InlineData("", false, "customer,orderline,product")]
        [InlineData("", true, "Customer,OrderLine,Product")]
        [InlineData("ORDER", true, "Customer,Line,Product")]
        public void Generate_NamesClassesByPrefixPascalCaseAndKey(string prefix, bool pascalCase, string classNames)
        {
            DefProject project = ProjectOnTestDatabase(prefix, pascalCase);
            Assert.True(new GenerateDefFromDatabase(project).Generate());
            Assert.Equal(classNames, string.Join(",", project.Classes.Select(c => c.ClassName).OrderBy(n => n)));
        }

        [Theory]
        [InlineData(typeof(bool), "Y", "True")]
        [InlineData(typeof(bool), "0", "False")]
        [InlineData(typeof(DateTime), "0000-00-00 00:00:00", null)]
        [InlineData(typeof(int), "abc", null)]
        [InlineData(typeof(int), "5", "5")]
        [InlineData(typeof(string), "a\u0001b", null)]
        public void DefaultValues_AreKeptOnlyWhenValidForTheType(Type type, string databaseDefault, string expected)
        {
            DefProperty property = new DefProperty();
            property.PropertyType = Global.PropertyTypes.GetObjectType(type);
            MethodInfo getValidDefaultValue = typeof(GenerateDefFromDatabase).GetMethod("GetValidDefaultValue", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.Equal(expected, getValidDefaultValue.Invoke(null, new object[] { property, databaseDefault }));
        }

        /// <summary>
        /// Customer (a Guid key, a compulsory Name with a length rule, a read-only Created date and
        /// an alternate key) with its Orders, and VipCustomer inheriting from Customer.
        /// </summary>
        private static DefProject ShopProject()
        {
            DefProject project = new DefProject();
            DefClass customer = DefinitionTests.AddClass(project, "Customer", "CustomerID", "Name", "Created");
            DefClass order = DefinitionTests.AddClass(project, "Order", "OrderID", "CustomerID");
            DefClass vip = DefinitionTests.AddClass(project, "VipCustomer", "VipCustomerID");
            DefinitionTests.Prop(customer, "CustomerID").PropertyType = Global.PropertyTypes.GetObjectType(typeof(Guid));
            DefinitionTests.Prop(order, "CustomerID").PropertyType = Global.PropertyTypes.GetObjectType(typeof(Guid));
            DefProperty name = DefinitionTests.Prop(customer, "Name");
            name.Compulsory = true;
            name.PropRule.HasRule = true;
            name.PropRule.RuleName = "Name";
            name.PropRule.StringParameters.Single(p => p.Key == "maxLength").Value = "50";
            DefProperty created = DefinitionTests.Prop(customer, "Created");
            created.PropertyType = Global.PropertyTypes.GetObjectType(typeof(DateTime));
            created.ReadWriteRule = PropReadWriteRule.ReadOnly;
            customer.PrimaryKey.DefKeyProperties.Add(new DefKeyProperty(DefinitionTests.Prop(customer, "CustomerID")));
            DefKey nameKey = new DefKey();
            nameKey.KeyName = "UniqueName";
            nameKey.DefKeyProperties.Add(new DefKeyProperty(name));
            customer.Keys.Add(nameKey);
            customer.Relationships.Add(new DefRelationship(new MultipleRelationshipDef("Orders", "Order",
                new RelKeyDef { new RelPropDef("CustomerID", "CustomerID") }, "")));
            vip.SuperClassDesc.SuperClass = customer;
            vip.SuperClassDesc.InheritedIdProperty = DefinitionTests.Prop(vip, "VipCustomerID");
            project.Initialise();
            return project;
        }

        [Fact]
        public void CreateClassDefXml_WritesClassesLeavingOutDefaults()
        {
            DefProject project = ShopProject();
            DefClass customer = project.Classes.Single(c => c.ClassName == "Customer");
            customer.TableName = "tbl_customer";
            DefUi ui = new DefUi();
            customer.Uis.Add(ui);
            ui.UiGrid.GridColumns.Add(new DefUiGridColumn(DefinitionTests.Prop(customer, "Name")));

            XElement classes = XElement.Parse(XmlWriterClassDefs.CreateClassDefXml(project));
            XElement customerXml = classes.Elements("class").Single(c => (string)c.Attribute("name") == "Customer");
            Assert.Equal("tbl_customer", (string)customerXml.Attribute("table"));
            Assert.Null(classes.Elements("class").Single(c => (string)c.Attribute("name") == "Order").Attribute("table"));
            XElement name = customerXml.Elements("property").Single(p => (string)p.Attribute("name") == "Name");
            Assert.Equal(new[] { "name", "compulsory" }, name.Attributes().Select(a => a.Name.LocalName).ToArray());
            Assert.Equal("50", (string)name.Element("rule").Element("add").Attribute("value"));
            XElement created = customerXml.Elements("property").Single(p => (string)p.Attribute("name") == "Created");
            Assert.Equal("DateTime", (string)created.Attribute("type"));
            Assert.Equal("ReadOnly", (string)created.Attribute("readWriteRule"));
            Assert.Equal("CustomerID", (string)customerXml.Element("primaryKey").Element("prop").Attribute("name"));
            XElement orders = customerXml.Element("relationship");
            Assert.Equal("multiple", (string)orders.Attribute("type"));
            Assert.Null(orders.Attribute("deleteAction"));
            XElement column = customerXml.Element("ui").Element("grid").Element("column");
            Assert.Equal(new[] { "heading", "property" }, column.Attributes().Select(a => a.Name.LocalName).ToArray());
            XElement vip = classes.Elements("class").Single(c => (string)c.Attribute("name") == "VipCustomer");
            Assert.Equal("VipCustomerID", (string)vip.Element("superClass").Attribute("id"));
        }

        [Fact]
        public void GenerateCode_WritesStubPartialClassAndGridControl()
        {
            DefProject project = ShopProject();
            DefClass customer = project.Classes.Single(c => c.ClassName == "Customer");
            DefClass vip = project.Classes.Single(c => c.ClassName == "VipCustomer");
            string folder = Path.Combine(Path.GetTempPath(), "FireStarterTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            CSharpCodeProvider provider = new CSharpCodeProvider();
            CodeGeneratorOptions options = new CodeGeneratorOptions();

            string stubPath = new CodeDomBoClassStub(provider, customer).GenerateCode(Path.Combine(folder, "Customer"), options, true, true);
            string stub = File.ReadAllText(stubPath);
            Assert.Contains("namespace Shop.BO", stub);
            Assert.Contains("public partial class Customer", stub);
            Assert.DoesNotContain("<auto-generated>", stub);
            File.WriteAllText(stubPath, "kept");
            new CodeDomBoClassStub(provider, customer).GenerateCode(Path.Combine(folder, "Customer"), options, true, true);
            Assert.Equal("kept", File.ReadAllText(stubPath));

            string code = File.ReadAllText(new CodeDomBoClass(provider, customer).GenerateCode(Path.Combine(folder, "Customer.Def"), options, false, true));
            Assert.Contains("public partial class Customer : BusinessObject", code);
            Assert.Contains("Guid? CustomerID", code);
            Assert.Contains("String Name", code);
            string created = code.Substring(code.IndexOf("DateTime? Created"));
            Assert.DoesNotContain("set", created.Substring(0, created.IndexOf("CustomerID")));
            Assert.Contains("BusinessObjectCollection<Order> Orders", code);
            string vipCode = File.ReadAllText(new CodeDomBoClass(provider, vip).GenerateCode(Path.Combine(folder, "VipCustomer.Def"), options, false, true));
            Assert.Contains("public partial class VipCustomer : Customer", vipCode);

            string grid = File.ReadAllText(new CodeDomUiGrid(provider, "Shop.UI", "CustomerGridControl", customer).GenerateCode(Path.Combine(folder, "CustomerGridControl"), options, false, true));
            Assert.Contains("public class CustomerGridControl : UserControlWin, IFormControl", grid);
            Assert.Contains("Broker.GetBusinessObjectCollection<Customer>(\"\")", grid);
            Assert.Contains("CreateReadOnlyGridControl()", grid);

            // A class with no assembly name lives in the namespace "Classes", which its users import.
            customer.AssemblyName = null;
            string vipInClasses = File.ReadAllText(new CodeDomBoClass(provider, vip).GenerateCode(Path.Combine(folder, "VipCustomer.Def"), options, false, true));
            Assert.Contains("using Classes;", vipInClasses);
            string gridInClasses = File.ReadAllText(new CodeDomUiGrid(provider, "Shop.UI", "CustomerGridControl", customer).GenerateCode(Path.Combine(folder, "CustomerGridControl"), options, false, true));
            Assert.Contains("using Classes;", gridInClasses);
            customer.AssemblyName = "Shop.BO";
            project.Classes.Single(c => c.ClassName == "Order").AssemblyName = null;
            string ordersInClasses = File.ReadAllText(new CodeDomBoClass(provider, customer).GenerateCode(Path.Combine(folder, "Customer.Def"), options, false, true));
            Assert.Contains("using Classes;", ordersInClasses);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void GetModelClasses_AdaptsTheProjectToTheModel()
        {
            DefProject project = ShopProject();
            IModelClass[] modelClasses = ModelElementAdapter.GetModelClasses(project).ToArray();

            IModelClass customer = modelClasses.Single(c => c.ClassName == "Customer");
            Assert.Equal("Shop.BO", customer.AssemblyName);
            Assert.Equal(new[] { "Created", "CustomerID", "Name" }, customer.Properties.Select(p => p.PropertyName).ToArray());
            IModelProperty name = customer.Properties.Single(p => p.PropertyName == "Name");
            Assert.Equal("50", name.Max);
            Assert.True(name.IsCompulsory);
            Assert.False(customer.Properties.Single(p => p.PropertyName == "Created").HasSetter);
            Assert.True(customer.Properties.Single(p => p.PropertyName == "CustomerID").PropertyType.IsValueType);
            Assert.Same(customer.Properties.Single(p => p.PropertyName == "CustomerID"), customer.PrimaryKeyProperties.Single());
            Assert.Equal("Name", customer.AlternateKeys.Single().KeyProperties.Single().PropertyName);
            IModelRelationship orders = customer.Relationships.Single();
            Assert.True(orders.IsMultiple);
            Assert.Equal("Order", orders.RelatedClass);
            Assert.Equal("CustomerID", orders.RelatedPropertyName);
            Assert.Equal("Prevent", orders.DeleteParentAction);
            IModelClass vip = modelClasses.Single(c => c.ClassName == "VipCustomer");
            Assert.Equal("Customer", vip.SuperClassName);
            Assert.Equal("ClassTable", vip.InheritanceType);
            Assert.Equal("VipCustomerID", vip.SuperClassChildID);
        }
    }
}
