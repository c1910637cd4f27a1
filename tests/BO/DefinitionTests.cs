/*
 * Tests of the definition model. Each test builds a DefProject with AddClass, wraps Habanero
 * definition objects in Def* classes and attaches them. It then calls Initialise, which turns
 * names into object references that are checked with Assert.Same. Initialise has to come after all
 * the parts are added, because the references only resolve against what is already in the project.
 */
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using FireStarter.BO.Definitions;
using FireStarter.BO.Form_Generation;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.DB;
using Xunit;

namespace FireStarter.Tests.BO
{
    /// <summary>
    /// The definition model, through DefProject trees built as the modeller builds them.
    /// </summary>
    public class DefinitionTests
    {
        /// <summary>
        /// Every class gets assembly "Shop.BO" and one property per name, in the given order. The
        /// class is added to project.Classes so that relationships naming it can resolve.
        /// </summary>
        internal static DefClass AddClass(DefProject project, string className, params string[] propertyNames)
        {
            DefClass defClass = new DefClass();
            defClass.ClassName = className;
            defClass.AssemblyName = "Shop.BO";
            foreach (string propertyName in propertyNames)
            {
                DefProperty property = new DefProperty();
                property.PropertyName = propertyName;
                defClass.Properties.Add(property);
            }
            project.Classes.Add(defClass);
            return defClass;
        }

        internal static DefProperty Prop(DefClass defClass, string propertyName)
        {
            // Single throws when no property or more than one property has the name, which fails
            // the test.
            return defClass.Properties.Single(p => p.PropertyName == propertyName);
        }

        private static RelKeyDef Key(string owner, string related)
        {
            // A key with one property pair: the owner class's property first, then the related
            // class's property.
            return new RelKeyDef { new RelPropDef(owner, related) };
        }

        private static string[] Messages(DefRelationship relationship)
        {
            // ErrorMessages is read on each call, so every call reflects the relationship's
            // current state.
            return relationship.ErrorMessages.Select(m => m.Message).ToArray();
        }

        [Fact]
        public void LoadedDefinitions_BuildModelPartsThatResolveInTheProject()
        {
            DefProject project = new DefProject();
            DefClass customer = AddClass(project, "Customer", "CustomerID", "Name");
            DefClass order = AddClass(project, "Order", "OrderID", "CustomerID");
            MultipleRelationshipDef ordersDef = new MultipleRelationshipDef("Orders", "Order", Key("CustomerID", "CustomerID"), "OrderID desc");
            ordersDef.TimeOut = 5;
            // This wraps a multiple relationship. The asserts below expect Cardinality.Multiple,
            // OrderBy "OrderID desc" and Timeout 5 to be carried over.
            DefRelationship orders = new DefRelationship(ordersDef);
            customer.Relationships.Add(orders);
            RelationshipDef customerDef = new RelationshipDef("Customer", "Customer", Key("CustomerID", "CustomerID"));
            customerDef.DeleteParentAction = DeleteParentAction.DoNothing;
            customerDef.ReverseRelationshipName = "Orders";
            DefRelationship toCustomer = new DefRelationship(customerDef);
            order.Relationships.Add(toCustomer);

            // The sort column "Name desc" is expected to split into SortColumn "Name" and
            // SortAscending false.
            UIGrid grid = new UIGrid { new UIGridColumn("Customer Name", "Name", typeof(DataGridViewCheckBoxColumn), false, 150, UIGridColumn.PropAlignment.right) };
            grid.SortColumn = "Name desc";
            DefUiGrid defUiGrid = new DefUiGrid(grid);
            DefUi ui = new DefUi();
            customer.Uis.Add(ui);
            DefUiGridColumn gridColumn = new DefUiGridColumn(grid[0]);
            ui.UiGrid.GridColumns.Add(gridColumn);
            // The label is null and the field is compulsory. The asserts expect "Name:" without
            // the " *" that the stub's GetLabel would add.
            UIFormField field = new UIFormField(null, "Name", true);
            field.ControlAssemblyName = "System.Windows.Forms";
            field.ControlTypeName = "DateTimePicker";
            field.MapperAssembly = "Habanero.UI.Base";
            field.MapperTypeName = "DateTimePickerMapper";
            DefUiFormField formField = new DefUiFormField(field);
            // The test relies on a new DefUi already having at least one form tab with one form
            // column.
            ui.UiForm.FormTabs[0].FormColumns[0].FormFields.Add(formField);

            Hashtable items = new Hashtable { { "Open", "1" } };
            DefLookupList simpleList = new DefLookupList(new SimpleLookupList(items));
            DefLookupList boList = new DefLookupList(new BusinessObjectLookupList("Order", "OrderID > 3", "OrderID desc"));
            // boList is not in the project tree, so it gets a parent property and its own
            // Initialise call instead.
            boList.Parent = Prop(customer, "Name");
            // databaseList is never initialised; its expected values come straight from the
            // wrapped DatabaseLookupList.
            DefLookupList databaseList = new DefLookupList(new DatabaseLookupList("select 1", 500, "Order"));

            project.Initialise();
            boList.Initialise();

            Assert.Equal(Cardinality.Multiple, orders.Cardinality);
            Assert.Equal("OrderID desc", orders.OrderBy);
            Assert.Equal(5, orders.Timeout);
            Assert.Same(order, orders.RelatedClass);
            // Key("CustomerID", "CustomerID") resolves its owner side to Customer's property and
            // its related side to Order's.
            DefRelationshipProp pair = orders.RelationshipProperties.Single();
            Assert.Same(Prop(customer, "CustomerID"), pair.OwnerProperty);
            Assert.Same(Prop(order, "CustomerID"), pair.RelatedProperty);
            Assert.Equal(Cardinality.Single, toCustomer.Cardinality);
            Assert.Equal(DeleteParentAction.DoNothing, toCustomer.DeleteParentAction);
            // The reverse name "Orders" set on customerDef resolves to the orders relationship
            // object.
            Assert.Same(orders, toCustomer.ReverseRelationship);

            Assert.Equal("Name", defUiGrid.SortColumn);
            Assert.False(defUiGrid.SortAscending);
            Assert.Equal("Customer Name", defUiGrid.GridColumns.Single().Heading);
            Assert.Equal(150, gridColumn.Width);
            Assert.False(gridColumn.Editable);
            Assert.Equal(UIGridColumn.PropAlignment.right, gridColumn.Alignment);
            // Only the type name is expected here, without the namespace of
            // DataGridViewCheckBoxColumn.
            Assert.Equal("DataGridViewCheckBoxColumn", gridColumn.GridControlType.TypeName);
            Assert.Same(Prop(customer, "Name"), gridColumn.Property);

            Assert.Equal("Name:", formField.Label);
            // The mapper set on the field is not reported; "(auto-select)" is expected instead.
            Assert.Equal("(auto-select)", formField.ControlMapperTypeName);
            Assert.Equal("DateTimePicker", formField.ControlType.TypeName);
            Assert.Same(Prop(customer, "Name"), formField.Property);

            Assert.Equal(LookupType.Simple, simpleList.LookupListType);
            // The Hashtable holds a single item, so its unordered enumeration cannot change the
            // joined string.
            Assert.Equal("Open=1", string.Join(",", simpleList.DefKeyValuePairs.Select(p => p.Key + "=" + p.Value)));
            Assert.Equal(LookupType.BusinessObject, boList.LookupListType);
            Assert.Same(order, boList.LookupClass);
            Assert.Equal("OrderID > 3", boList.Criteria);
            // "OrderID desc" is split into the column "OrderID" and a descending direction.
            Assert.Equal("OrderID", boList.SortColumn);
            Assert.False(boList.SortAscending);
            Assert.Equal(LookupType.Database, databaseList.LookupListType);
            Assert.Equal("select 1", databaseList.SqlString);
            Assert.Equal(500, databaseList.TimeOut);
            Assert.Equal("Order", databaseList.LookupClassName);

            // The upper-case "DESC" also gives a descending sort, and a null criteria is accepted.
            DefLookupList unfilteredList = new DefLookupList(new BusinessObjectLookupList("Order", null, "OrderID DESC"));
            Assert.Equal("OrderID", unfilteredList.SortColumn);
            Assert.False(unfilteredList.SortAscending);
            // This column and the field below are not in any project, yet their own Initialise
            // still resolves the control type names.
            DefUiGridColumn detachedColumn = new DefUiGridColumn(grid[0]);
            detachedColumn.Initialise();
            Assert.Equal("DataGridViewCheckBoxColumn", detachedColumn.GridControlType.TypeName);
            DefUiFormField detachedField = new DefUiFormField(field);
            detachedField.Initialise();
            Assert.Equal("DateTimePicker", detachedField.ControlType.TypeName);
        }

        [Fact]
        public void Relationships_ResolveLinkBothWaysAndCreateTheirReverse()
        {
            DefProject project = new DefProject();
            DefClass customer = AddClass(project, "Customer", "CustomerID");
            DefClass order = AddClass(project, "Order", "OrderID", "CustomerID");
            DefRelationship toCustomer = new DefRelationship(new RelationshipDef("Customer", "Customer", Key("CustomerID", "CustomerID")));
            order.Relationships.Add(toCustomer);
            DefRelationship toSelf = new DefRelationship(new RelationshipDef("Previous", "Order", Key("OrderID", "OrderID")));
            order.Relationships.Add(toSelf);
            DefRelationship orders = new DefRelationship(new MultipleRelationshipDef("Orders", "Order", Key("CustomerID", "CustomerID"), ""));
            customer.Relationships.Add(orders);
            project.Initialise();

            Assert.Same(order, orders.RelatedClass);
            // The only candidate reverse for orders is toCustomer. toSelf is excluded because it
            // points at Order, not at Customer.
            Assert.Equal(new[] { toCustomer }, orders.MyReverseRelationship.LookupCollection.Cast<DefRelationship>().ToArray());
            // Setting the reverse on one side is expected to set it on the other side too.
            orders.ReverseRelationship = toCustomer;
            Assert.Same(orders, toCustomer.ReverseRelationship);

            // With no naming function the reverse of the single Previous gets the name "Orders".
            // Being a self relationship, it is added to Order itself as a multiple relationship
            // linked both ways.
            toSelf.CreateReverseRelationship(null);
            DefRelationship reverse = order.Relationships.Single(r => r.RelationshipName == "Orders");
            Assert.Equal(Cardinality.Multiple, reverse.Cardinality);
            Assert.Same(order, reverse.RelatedClass);
            Assert.Same(toSelf, reverse.ReverseRelationship);
            Assert.Same(reverse, toSelf.ReverseRelationship);
            DefRelationshipProp pair = reverse.RelationshipProperties.Single();
            Assert.Equal("OrderID -> OrderID", pair.Description);

            // Lines is multiple and runs from Order to Customer. Its reverse should be single,
            // live on Customer and swap the key sides: owner CustomerID, related OrderID.
            DefRelationship lines = new DefRelationship(new MultipleRelationshipDef("Lines", "Customer", Key("OrderID", "CustomerID"), ""));
            order.Relationships.Add(lines);
            // The function receives the suggested name "Order" and returns "OrderOwner".
            lines.CreateReverseRelationship(suggested => suggested + "Owner");
            DefRelationship owner = customer.Relationships.Single(r => r.RelationshipName == "OrderOwner");
            Assert.Equal(Cardinality.Single, owner.Cardinality);
            Assert.Same(Prop(customer, "CustomerID"), owner.RelationshipProperties.Single().OwnerProperty);
            Assert.Same(Prop(order, "OrderID"), owner.RelationshipProperties.Single().RelatedProperty);
            Assert.Throws<Habanero.Base.Exceptions.HabaneroApplicationException>(() => lines.CreateReverseRelationship(null));
        }

        [Fact]
        public void RelationshipRules_ReportAndClearTheirMessages()
        {
            DefRelationship relationship = new DefRelationship();
            // With no relationship properties only this one message is reported, even though the
            // name is still unset.
            Assert.Equal(new[] { "A relationship must have at least one related property." }, Messages(relationship));
            relationship.RelationshipProperties.Add(new DefRelationshipProp());
            relationship.RelationshipName = "Bad name!";
            Assert.Contains("A relationship name can only contain letters and numbers.", Messages(relationship));
            // Letters, digits and underscores pass the name rule.
            relationship.RelationshipName = "Good_Name1";
            Assert.Empty(Messages(relationship));
            relationship.RelationshipName = "";
            Assert.Equal(new[] { "RelationshipName is compulsory." }, Messages(relationship));
            relationship.RelationshipName = null;
            // Null and empty names both give just the compulsory message, not the
            // letters-and-numbers one as well.
            Assert.Equal(new[] { "RelationshipName is compulsory." }, Messages(relationship));
        }

        /// <summary>
        /// The rows cover the delete rules. In a one-to-one, both sides owning the foreign key is
        /// reported, and so is both sides preventing deletion. In a one-to-many, Prevent on the
        /// single side is reported when the multiple side also prevents. The rows with null expect
        /// no message.
        /// </summary>
        [Theory]
        [InlineData(false, true, true, DeleteParentAction.DoNothing, DeleteParentAction.DoNothing, "only one side")]
        [InlineData(false, true, false, DeleteParentAction.Prevent, DeleteParentAction.Prevent, "at least one of the relationships")]
        [InlineData(false, true, false, DeleteParentAction.Prevent, DeleteParentAction.DoNothing, null)]
        [InlineData(true, true, false, DeleteParentAction.Prevent, DeleteParentAction.Prevent, "single side of a one-to-many")]
        [InlineData(true, true, false, DeleteParentAction.DoNothing, DeleteParentAction.Prevent, null)]
        public void DeleteActionRule_CoversOneToOneAndOneToMany(bool reverseIsMultiple, bool ownsForeignKey, bool reverseOwnsForeignKey,
            DeleteParentAction deleteAction, DeleteParentAction reverseDeleteAction, string expectedMessagePart)
        {
            DefProject project = new DefProject();
            DefClass customer = AddClass(project, "Customer", "CustomerID");
            DefClass order = AddClass(project, "Order", "CustomerID");
            DefRelationship single = new DefRelationship(new RelationshipDef("Customer", "Customer", Key("CustomerID", "CustomerID")));
            order.Relationships.Add(single);
            DefRelationship reverse = new DefRelationship(new RelationshipDef("Order", "Order", Key("CustomerID", "CustomerID")));
            customer.Relationships.Add(reverse);
            // Initialise runs first, so the values set below override whatever it resolved.
            // ReverseRelationship is set last, after both sides are configured.
            project.Initialise();
            reverse.Cardinality = reverseIsMultiple ? Cardinality.Multiple : Cardinality.Single;
            reverse.OwningBOHasForeignKey = reverseOwnsForeignKey;
            reverse.DeleteParentAction = reverseDeleteAction;
            single.OwningBOHasForeignKey = ownsForeignKey;
            single.DeleteParentAction = deleteAction;
            single.ReverseRelationship = reverse;

            // SingleOrDefault throws when there is more than one message, so each row expects at
            // most one.
            string message = single.ErrorMessages.Select(m => m.Message).SingleOrDefault();
            if (expectedMessagePart == null) Assert.Null(message);
            else Assert.Contains(expectedMessagePart, message);
        }
    }
}
