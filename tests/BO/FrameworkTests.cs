/*
 * These tests exercise the modeller's viewable-class framework through three small classes. Item
 * holds one name property and reports it as its description. Items is a child collection of items.
 * Owner combines a child collection, a lookup onto items by name, a label linked to that lookup, a
 * code with a default, and two rules. The tests change item names, delete items, then read back
 * what sorting, filtering, lookups, related properties and rules report. One test also checks that
 * views over a source collection can be garbage-collected once only weak references point at them.
 */
using System;
using System.Collections;
using System.Linq;
using System.Runtime.CompilerServices;
using FireStarter.Base;
using FireStarter.BO.Base;
using Xunit;

namespace FireStarter.Tests.BO
{
    /// <summary>
    /// Because the description is the item's name, the tests read sort order and filter results
    /// through ItemName.Value.
    /// </summary>
    internal class Item : ViewableClass
    {
        public readonly Property<string> ItemName;

        public Item(string name)
        {
            ItemName = AddProperty<string>("ItemName");
            ItemName.Value = name;
        }

        public override string Name { get { return "Item"; } }

        public override string Description { get { return ItemName.Value; } }
    }

    internal class Items : ViewableCol<Item, Owner>
    {
        public Items() { }

        /// <summary>
        /// The tests pass plain strings here and get back items whose descriptions are those
        /// strings, in sorted order.
        /// </summary>
        public Items(IEnumerable items) : base(items) { }

        public override string Description { get { return "Items"; } }

        /// <summary>
        /// The tests rely on this: an item added to an Owner's Items gets that Owner as its Parent.
        /// </summary>
        public override bool IsChildCollection { get { return true; } }

        public override string Name { get { return "Items"; } }
    }

    internal class Owner : ViewableClass
    {
        public readonly ChildCollection<Items> Children;
        public readonly LookupProperty<string, Item> Choice;
        public readonly Property<string> Label;
        public readonly Property<string> Code;

        public Owner()
        {
            Children = AddChildCollection<Items>("Children");
            // The collection is created here so callers can Add to Children.Value straight away.
            Children.Value = new Items();
            // The tests show this value following the looked-up item's ItemName, and falling back
            // to "none" once that item is deleted.
            Choice = new LookupProperty<string, Item>("Choice", "ItemName", "none");
            AddProperty(Choice);
            Label = AddProperty<string>("Label");
            Code = AddProperty<string>("Code", "x");
            // Label tracks Choice plus " label" until it is set by hand to something else.
            AddRelatedProperty(Label, Choice, value => value + " label");
            AddRuleCompulsory(Label);
            // The rule returns null while any child exists, which the tests read as "no error".
            AddRuleCustom(Children, children => children.Value.Count == 0
                ? new ErrorMessage(this, "No children.", MessageLevel.Error) : null);
        }

        public override string Name { get { return "Owner"; } }

        public override string Description { get { return Label.Value; } }
    }

    /// <summary>
    /// The modeller's framework of viewable classes, collections, properties and rules, through
    /// small classes built on it.
    /// </summary>
    public class FrameworkTests
    {
        /// <summary>
        /// Cast throws InvalidCastException if any element is not an Item.
        /// </summary>
        private static string[] Descriptions(IEnumerable items)
        {
            return items.Cast<Item>().Select(i => i.Description).ToArray();
        }

        [Fact]
        public void ChildCollection_KeepsItemsSortedOwnedAndLive()
        {
            Owner owner = new Owner();
            Items items = owner.Children.Value;
            Item c = new Item("c"), a = new Item("a"), b = new Item("b");
            items.Add(c);
            items.Add(a);
            items.Add(b);
            // Adding a a second time must not duplicate it, since exactly three descriptions are
            // expected.
            items.Add(a);

            Assert.Equal(new[] { "a", "b", "c" }, Descriptions(items));
            Assert.Same(owner, a.Parent);
            // ChildrenList hands back the same list instance on every call.
            Assert.Same(items.ChildrenList(), items.ChildrenList());

            // Renaming re-sorts the collection: "a" becomes "d" and moves to the end.
            a.ItemName.Value = "d";
            Assert.Equal(new[] { "b", "c", "d" }, Descriptions(items));
            // The flag is cleared first so that the later IsDirty is owed to the delete alone.
            owner.ClearDirtyFlag();
            Assert.False(owner.IsDirty);
            b.Delete();
            Assert.Equal(new[] { "c", "d" }, Descriptions(items));
            Assert.True(owner.IsDirty);

            // Assigning to the reference also makes owner the item's Parent, and renaming the item
            // dirties the reference.
            Reference<Item> reference = new Reference<Item>(owner, "Favourite");
            reference.Value = b;
            Assert.Same(owner, b.Parent);
            reference.ClearDirtyFlag();
            b.ItemName.Value = "e";
            Assert.True(reference.IsDirty);

            // The weak collection still sees c, and its later rename, because the local variable
            // keeps c alive.
            WeakReferenceCol<Item> weak = new WeakReferenceCol<Item>("Weak");
            weak.Add(c);
            Assert.True(weak.Contains(c));
            c.ItemName.Value = "f";
            Assert.Equal("f", weak.Single().Description);

            Items converted = new Items(new[] { "z", "y" });
            Assert.Equal(new[] { "y", "z" }, Descriptions(converted));
        }

        /// <summary>
        /// NoInlining keeps the views' only strong references inside this frame, so once it returns
        /// only the weak references remain.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static WeakReference[] ViewsNothingHolds(Items source)
        {
            ViewableColCol<Item, Owner> all = new ViewableColCol<Item, Owner>("All");
            all.AddCollection(source);
            return new[] { new WeakReference(new FilteredCol<Item, Owner>(source, i => true)), new WeakReference(all) };
        }

        [Fact]
        public void FilteredCol_FollowsItsSource()
        {
            Items source = new Items(new[] { "apple", "banana" });
            FilteredCol<Item, Owner> filtered = new FilteredCol<Item, Owner>(source, i => i.Description.StartsWith("a"));
            Assert.Equal(new[] { "apple" }, Descriptions(filtered));

            source.Add(new Item("avocado"));
            // The rename from "banana" to "apricot" brings that item into the filter without
            // re-creating it.
            source.Single(i => i.Description == "banana").ItemName.Value = "apricot";
            Assert.Equal(new[] { "apple", "apricot", "avocado" }, Descriptions(filtered));
            // Renaming apple to "cherry" drops it from the filter, and deleting avocado removes it
            // everywhere.
            source.Single(i => i.Description == "apple").ItemName.Value = "cherry";
            source.Single(i => i.Description == "avocado").Delete();
            Assert.Equal(new[] { "apricot" }, Descriptions(filtered));

            ViewableColCol<Item, Owner> all = new ViewableColCol<Item, Owner>("All");
            // source[0] is apricot, first in sorted order. Excluding it removes it from both
            // filtered and source, leaving cherry and the extra kiwi.
            all.AddExcludedItem(source[0]);
            all.AddCollection(filtered);
            all.AddCollection(source);
            all.AddCollection(new Items(new[] { "kiwi" }));
            Assert.Equal(new[] { "cherry", "kiwi" }, Descriptions(all));

            WeakReference[] views = ViewsNothingHolds(source);
            // Collecting, waiting for finalizers, then collecting again lets any finalized objects
            // be reclaimed too.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            Assert.DoesNotContain(views, view => view.IsAlive);
            // The surviving filter keeps following its source after the other views are gone.
            source.Add(new Item("almond"));
            Assert.Equal(new[] { "almond", "apricot" }, Descriptions(filtered));
        }

        [Fact]
        public void LookupProperty_FollowsItsItemAndFallsBackToDefault()
        {
            Owner owner = new Owner();
            Items choices = new Items(new[] { "one", "two" });
            owner.Choice.LookupCollection = choices.ChildrenList();

            owner.Choice.Value = "two";
            Item two = choices.Single(i => i.Description == "two");
            Assert.Same(two, owner.Choice.CurrentClass);
            two.ItemName.Value = "deux";
            Assert.Equal("deux", owner.GetPropertyValue("Choice"));
            // Deleting the chosen item clears CurrentClass and returns Choice to its "none"
            // default.
            two.Delete();
            Assert.Null(owner.Choice.CurrentClass);
            Assert.Equal("none", owner.Choice.Value);

            // Here the value is set before any lookup collection exists, and it binds once a
            // matching item is added later.
            Owner early = new Owner();
            early.Choice.Value = "three";
            early.Choice.LookupCollection = choices.ChildrenList();
            Assert.Null(early.Choice.CurrentClass);
            Item three = new Item("three");
            choices.Add(three);
            Assert.Same(three, early.Choice.CurrentClass);
            // With the collection detached, renaming the item no longer changes Choice.
            early.Choice.LookupCollection = null;
            three.ItemName.Value = "drei";
            Assert.Equal("three", early.Choice.Value);
        }

        [Fact]
        public void RelatedProperty_LinksUntilSetByHand()
        {
            Owner owner = new Owner();
            // "none label" equals Choice's default plus " label", so the link is already in force
            // after Initialise.
            owner.Label.Value = "none label";
            owner.Initialise();

            owner.Choice.Value = "red";
            Assert.Equal("red label", owner.Label.Value);
            owner.Label.Value = "my own";
            owner.Choice.Value = "blue";
            Assert.Equal("my own", owner.Label.Value);
            // Setting Label back to the linked form re-establishes the link.
            owner.Label.Value = "blue label";
            owner.Choice.Value = "green";
            Assert.Equal("green label", owner.Label.Value);

            // A delegate that converts what Convert.ChangeType cannot also sets the starting link.
            Property<int> length = new Property<int>("Length");
            Property<string> text = new Property<string>("Text");
            text.Value = "abc";
            length.Value = 3;
            // "abc" gives length 3, matching Length, so the link starts active. "abcd" then drives
            // Length to 4.
            new RelatedProperty<int, string>(length, text, value => value.Length);
            text.Value = "abcd";
            Assert.Equal(4, length.Value);
        }

        [Fact]
        public void Rules_ReportWhileBrokenAndClearOnceMended()
        {
            Owner owner = new Owner();
            // An empty string counts as missing for the compulsory rule.
            owner.Label.Value = "";
            Assert.Equal(new[] { "Label is compulsory." }, owner.ErrorMessages.Select(m => m.Message).ToArray());
            owner.Label.Value = "named";
            Assert.Empty(owner.ErrorMessages);

            owner.Children.Value.Add(new Item("a"));
            // The rule is checked again on each change, so emptying the collection raises the
            // error and adding an item clears it.
            owner.Children.Value.Single().Delete();
            Assert.Equal("No children.", owner.ErrorMessages.Single().Description);
            Assert.Same(owner, owner.ErrorMessages.Single().Source);
            owner.Children.Value.Add(new Item("b"));
            Assert.Empty(owner.ErrorMessages);

            // Code was never assigned, so it still holds its declared default "x".
            Assert.True(owner.Code.IsDefault);
            Assert.Equal("x", owner.Code.Value);
        }
    }
}
