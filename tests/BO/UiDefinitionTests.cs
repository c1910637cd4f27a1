/*
 * Each test builds its own DefProject with the DefinitionTests helpers, adds classes, UIs, fields
 * or lookup lists, and then checks what the definition objects work out from the properties and
 * classes they point at. Labels, headings and control types follow from a property's type and
 * lookup type. Names typed into a field, lookup list or generation form resolve to the matching
 * definition objects, and missing ones are either created or reported as errors.
 * Project.Initialise runs after the pieces are wired together and before the derived values are
 * read.
 */
using System.Linq;
using System.Windows.Forms;
using FireStarter.BO.Base;
using FireStarter.BO.Definitions;
using FireStarter.BO.Form_Generation;
using Habanero.BO.ClassDefinition;
using Xunit;

namespace FireStarter.Tests.BO
{
    /// <summary>
    /// Editing user-interface definitions: fields and columns made from properties, their
    /// choices, lookup lists and form generation.
    /// </summary>
    public class UiDefinitionTests
    {
        /// <summary>
        /// Fetches the named property through DefinitionTests.Prop and sets both its property type,
        /// taken from the global type list for the given CLR type, and its lookup type, since label
        /// and control choice depend on both.
        /// </summary>
        private static DefProperty TypedProperty(DefClass defClass, string propertyName, System.Type type, LookupType lookupType)
        {
            DefProperty property = DefinitionTests.Prop(defClass, propertyName);
            property.PropertyType = Global.PropertyTypes.GetObjectType(type);
            property.LookupListSource.LookupListType = lookupType;
            return property;
        }

        [Fact]
        public void FieldsAndColumnsFromProperties_TakeLabelAndControlAndChooseFromTheClass()
        {
            DefProject project = new DefProject();
            DefClass customer = DefinitionTests.AddClass(project, "Customer", "CustomerID", "IsActive", "Name");
            // A Guid key with a BusinessObject lookup is expected to show as a combo box labelled
            // after the class without the "ID" suffix.
            DefProperty customerId = TypedProperty(customer, "CustomerID", typeof(System.Guid), LookupType.BusinessObject);
            DefProperty isActive = TypedProperty(customer, "IsActive", typeof(bool), LookupType.None);
            DefUi ui = new DefUi();
            customer.Uis.Add(ui);
            DefUiFormFields fields = ui.UiForm.FormTabs[0].FormColumns[0].FormFields;
            fields.Add(new DefUiFormField(customerId));
            fields.Add(new DefUiFormField(isActive));
            DefUiFormField typed = new DefUiFormField();
            fields.Add(typed);
            ui.UiGrid.GridColumns.Add(new DefUiGridColumn(customerId));
            ui.UiGrid.GridColumns.Add(new DefUiGridColumn(isActive));
            // Initialise comes after every field and column is added, so the derived labels and
            // control types below see the finished UI.
            project.Initialise();

            // Only the first two fields are checked: "CustomerID" becomes "Customer:" and the
            // boolean "IsActive" ends in a question mark instead of a colon.
            Assert.Equal(new[] { "Customer:", "Is Active?" }, fields.Take(2).Select(f => f.Label).ToArray());
            Assert.Equal(new[] { "ComboBox", "CheckBox" }, fields.Take(2).Select(f => f.ControlType.TypeName).ToArray());
            // Grid headings use the same words as the labels but carry no colon or question mark.
            Assert.Equal(new[] { "Customer", "Is Active" }, ui.UiGrid.GridColumns.Select(c => c.Heading).ToArray());
            Assert.Equal(new[] { "DataGridViewComboBoxColumn", "DataGridViewCheckBoxColumn" },
                ui.UiGrid.GridColumns.Select(c => c.GridControlType.TypeName).ToArray());

            // Setting only the name is enough: the field resolves it to the very DefProperty
            // object already on the class.
            typed.PropertyName = "Name";
            Assert.Same(DefinitionTests.Prop(customer, "Name"), typed.Property);
            Assert.Contains(Global.ControlTypes.GetObjectType(typeof(TextBox)), project.ProjectSettings.AllControlTypes);
            // The control type is picked from the project's list by namespace and class name, and
            // ControlTypeName shows it as "Name (Namespace)".
            typed.ControlType = project.ProjectSettings.AllControlTypes.GetObjectType("System.Windows.Forms", "ListBox");
            Assert.Equal("ListBox (System.Windows.Forms)", typed.ControlTypeName);

            // "Extra" is not a property of Customer, so once the field is on the form the class
            // gains a single custom property with that name, and the field points at that same
            // object.
            DefUiFormField kept = new DefUiFormField();
            kept.PropertyName = "Extra";
            fields.Add(kept);
            Assert.Equal("Extra", customer.CustomProperties.Single().PropertyName);
            Assert.Same(customer.CustomProperties.Single(), kept.Property);
        }

        [Fact]
        public void LookupList_TypeSwitchesItsRuleAndItsClassFeedsTheSortColumns()
        {
            DefProject project = new DefProject();
            DefClass customer = DefinitionTests.AddClass(project, "Customer", "Status");
            DefClass status = DefinitionTests.AddClass(project, "Status", "Code", "Text");
            DefLookupList lookupList = DefinitionTests.Prop(customer, "Status").LookupListSource;
            project.Initialise();

            // A Database lookup needs a non-empty SqlString, and clearing it gives exactly one
            // error.
            lookupList.LookupListType = LookupType.Database;
            lookupList.SqlString = "select 1";
            Assert.Empty(lookupList.ErrorMessages);
            lookupList.SqlString = "";
            Assert.Equal("SqlString is compulsory.", lookupList.ErrorMessages.Single().Message);
            lookupList.LookupListType = LookupType.BusinessObject;
            Assert.Empty(lookupList.ErrorMessages);
            lookupList.LookupClassName = "Status";
            // SortColumn only keeps names of properties on the lookup class: "Text" is on Status,
            // but "Nothing" reads back as null.
            lookupList.SortColumn = "Text";
            Assert.Equal("Text", lookupList.SortColumn);
            lookupList.SortColumn = "Nothing";
            Assert.Null(lookupList.SortColumn);

            lookupList.LookupClassName = "";
            Assert.Equal("LookupClass is compulsory.", lookupList.ErrorMessages.Single().Message);
            // Clearing the lookup class name leaves the Status class and its two properties
            // untouched.
            Assert.Equal(2, status.Properties.Count);
        }

        [Fact]
        public void GenerateUiForm_ChoicesCascadeFromClassToChildUi()
        {
            DefProject project = new DefProject();
            DefClass customer = DefinitionTests.AddClass(project, "Customer", "CustomerID");
            DefClass order = DefinitionTests.AddClass(project, "Order", "CustomerID");
            customer.Uis.Add(new DefUi());
            order.Uis.Add(new DefUi());
            // A one-to-many "Orders" relationship from Customer to Order, keyed on CustomerID,
            // gives the form a child relationship to follow.
            customer.Relationships.Add(new DefRelationship(new MultipleRelationshipDef("Orders", "Order",
                new RelKeyDef { new RelPropDef("CustomerID", "CustomerID") }, "")));
            project.Initialise();
            DefGenerateUis generateUis = new DefGenerateUis();
            // The parent project is where class names typed into the generation forms are looked
            // up; Initialise runs once the form type and form are added.
            generateUis.Parent = project;
            DefFormType formType = new DefFormType();
            formType.FormTypeName = "Master Detail";
            generateUis.FormTypes.Add(formType);
            DefGenerateUiForm form = new DefGenerateUiForm();
            generateUis.GenerateUiForms.Add(form);
            generateUis.Initialise();

            // Naming the class picks its only UI, and the form type is found by its name.
            form.ClassForGenerationName = "Customer";
            form.FormTypeName = "Master Detail";
            Assert.Same(customer.Uis.Single(), form.UiDef);
            Assert.Same(formType, form.FormType);
            // Following "Orders" leads to Order, so the child UI is Order's only UI.
            form.ChildRelationshipName = "Orders";
            Assert.Same(order.Uis.Single(), form.ChildUiDef);
            // The expected description joins the class name and "default" with a dash.
            Assert.Equal("Customer - default", form.Description);
        }

        [Fact]
        public void ObjectTypesAndFormLayout_DescribeAndLoadTheirTypes()
        {
            // Both object-type kinds describe themselves as "Name (Namespace)" and give back the
            // same Type object; an empty DefPropertyType gives null.
            DefControlType textBox = new DefControlType(typeof(TextBox));
            Assert.Equal("TextBox (System.Windows.Forms)", textBox.Description);
            Assert.Same(typeof(TextBox), textBox.GetTypeObject());
            DefPropertyType text = new DefPropertyType(typeof(string));
            Assert.Equal("String (System)", text.Description);
            Assert.Same(typeof(string), text.GetTypeObject());
            Assert.Null(new DefPropertyType().GetTypeObject());

            DefFormLayout layout = new DefFormLayout();
            // A new layout sits at 0,0 with an 800 by 600 size in the normal window state.
            Assert.Equal(new[] { 0, 0, 800, 600 }, new[] { layout.Top, layout.Left, layout.Width, layout.Height });
            Assert.Equal(FormWindowState.Normal, layout.WindowState);
        }

        /// <summary>
        /// The first word of the sort text is the column; a trailing "desc" or "descending", in any
        /// case, makes it descending, and no suffix means ascending.
        /// </summary>
        [Theory]
        [InlineData("Name", true)]
        [InlineData("Name desc", false)]
        [InlineData("Name descending", false)]
        [InlineData("Name DESC", false)]
        public void GridSortText_GivesColumnAndDirection(string sortText, bool ascending)
        {
            UIGrid grid = new UIGrid();
            grid.SortColumn = sortText;
            // The DefUiGrid is built from a Habanero UIGrid and reads its combined sort text
            // apart.
            DefUiGrid defUiGrid = new DefUiGrid(grid);
            Assert.Equal("Name", defUiGrid.SortColumn);
            Assert.Equal(ascending, defUiGrid.SortAscending);
        }

        /// <summary>
        /// Words split where a lower-case letter meets a capital, and before the last capital of a
        /// capital run ("XMLFile"), while a capital run at the end stays whole ("ID"). Underscores
        /// become spaces, and the case of letters is kept.
        /// </summary>
        [Theory]
        [InlineData("CustomerName", "Customer Name")]
        [InlineData("CustomerID", "Customer ID")]
        [InlineData("XMLFile", "XML File")]
        [InlineData("first_name", "first name")]
        public void PropertyNameForDisplay_SplitsWords(string propertyName, string display)
        {
            Assert.Equal(display, Utilities.GetPropertyNameForDisplay(propertyName));
        }
    }
}
