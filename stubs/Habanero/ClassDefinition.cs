// Stand-in for the outside Habanero framework (namespace Habanero.BO.ClassDefinition): the loaded
// class-definition parts that FireStarter.BO reads, with only the members it calls.
using System;
using System.Collections;
using System.Collections.Generic;
using Habanero.Base;

namespace Habanero.BO.ClassDefinition
{
    public enum ORMapping
    {
        ClassTable,
        SingleTable,
        ConcreteTable
    }

    public class RelPropDef
    {
        public RelPropDef(string ownerPropertyName, string relatedClassPropName)
        {
            OwnerPropertyName = ownerPropertyName;
            RelatedClassPropName = relatedClassPropName;
        }

        public string OwnerPropertyName { get; private set; }

        public string RelatedClassPropName { get; private set; }
    }

    /// <summary>
    /// The property pairs of a relationship.
    /// </summary>
    public class RelKeyDef : List<RelPropDef>
    {
    }

    public class RelationshipDef
    {
        public RelationshipDef(string relationshipName, string relatedObjectClassName, RelKeyDef relKeyDef)
        {
            RelationshipName = relationshipName;
            RelatedObjectClassName = relatedObjectClassName;
            RelKeyDef = relKeyDef;
            KeepReferenceToRelatedObject = true;
            OwningBOHasForeignKey = true;
        }

        public string RelationshipName { get; private set; }

        public string RelatedObjectClassName { get; private set; }

        public RelKeyDef RelKeyDef { get; private set; }

        public bool KeepReferenceToRelatedObject { get; set; }

        public RelationshipType RelationshipType { get; set; }

        public DeleteParentAction DeleteParentAction { get; set; }

        public string ReverseRelationshipName { get; set; }

        public bool OwningBOHasForeignKey { get; set; }
    }

    public class MultipleRelationshipDef : RelationshipDef
    {
        public MultipleRelationshipDef(string relationshipName, string relatedObjectClassName, RelKeyDef relKeyDef, string orderCriteria)
            : base(relationshipName, relatedObjectClassName, relKeyDef)
        {
            OrderCriteria = orderCriteria ?? "";
        }

        public object OrderCriteria { get; private set; }

        public int TimeOut { get; set; }
    }

    public class UIFormField
    {
        private readonly bool _compulsory;

        /// <summary>
        /// A compulsory field's generated label is marked with " *".
        /// </summary>
        public UIFormField(string label, string propertyName, bool compulsory)
        {
            Label = label;
            PropertyName = propertyName;
            _compulsory = compulsory;
            Editable = true;
            Parameters = new Hashtable();
        }

        public string PropertyName { get; private set; }

        public string Label { get; private set; }

        /// <summary>
        /// The label, or else one made from the property name.
        /// </summary>
        public string GetLabel()
        {
            if (!string.IsNullOrEmpty(Label)) return Label;
            return PropertyName + ":" + (_compulsory ? " *" : "");
        }

        public bool Editable { get; set; }

        public string ToolTipText { get; set; }

        public string ControlAssemblyName { get; set; }

        public string ControlTypeName { get; set; }

        public string MapperTypeName { get; set; }

        public string MapperAssembly { get; set; }

        public Hashtable Parameters { get; private set; }
    }

    public class UIGridColumn
    {
        public enum PropAlignment
        {
            left,
            right,
            centre
        }

        public UIGridColumn(string heading, string propertyName, Type gridControlType, bool editable, int width, PropAlignment alignment)
        {
            Heading = heading;
            PropertyName = propertyName;
            GridControlType = gridControlType;
            Editable = editable;
            Width = width;
            Alignment = alignment;
            Parameters = new Hashtable();
        }

        public string Heading { get; private set; }

        public string PropertyName { get; private set; }

        /// <summary>
        /// The heading, or else the property name.
        /// </summary>
        public string GetHeading()
        {
            return string.IsNullOrEmpty(Heading) ? PropertyName : Heading;
        }

        public int Width { get; private set; }

        public bool Editable { get; private set; }

        public PropAlignment Alignment { get; private set; }

        public Type GridControlType { get; private set; }

        public string GridControlTypeName { get; set; }

        public string GridControlAssemblyName { get; set; }

        public IDictionary Parameters { get; private set; }
    }

    /// <summary>
    /// The columns of a grid, with the column it is sorted by.
    /// </summary>
    public class UIGrid : List<UIGridColumn>
    {
        public string SortColumn { get; set; }
    }
}
