using FireStarter.BO.Base;
using Habanero.BO.ClassDefinition;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// Names the class a class inherits from and how the two are mapped to tables.
    /// </summary>
    internal class DefSuperClassDesc : ViewableClass
    {
        public DefClass SuperClass { get; set; }

        public bool HasSuperClass
        {
            get { return SuperClass != null; }
        }

        public ORMapping OrMapping { get; set; }

        /// <summary>
        /// The property of the subclass that holds the super class's id, for ClassTable mapping.
        /// </summary>
        public DefProperty InheritedIdProperty { get; set; }

        public string InheritedIdPropertyName
        {
            get { return InheritedIdProperty == null ? "" : InheritedIdProperty.PropertyName; }
        }

        public string Discriminator { get; set; }

        public override string Name
        {
            get { return "SuperClass"; }
        }

        public override string Description
        {
            get { return HasSuperClass ? SuperClass.ClassName : ""; }
        }
    }
}
