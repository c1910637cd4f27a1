using System.Collections.Generic;

namespace FireStarter.CodeGeneration
{
    /// <summary>
    /// Represents a business object
    /// </summary>
    public interface IModelClass : IModelElement
    {
        /// <summary>
        /// Gets or sets the class name;
        /// </summary>
        string ClassName { get; set; }
        
        /// <summary>
        /// Gets or sets the display name;
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Returns all properties excluding the primary key properties
        /// </summary>
        IList<IModelProperty> Properties { get; }
        /// <summary>
        /// Returns all properties including the primary key properties
        /// </summary>
        IList<IModelProperty> AllProperties { get; }
        /// <summary>
        /// Only this class's own relationships; AllRelationships also includes those of the super
        /// class.
        /// </summary>
        IList<IModelRelationship> Relationships { get; }
        /// <summary>
        /// Returns all relationships including the super class relationships
        /// </summary>
        IList<IModelRelationship> AllRelationships { get; }
        /// <summary>
        /// Gets or sets the name of the assembly that this class will belong to
        /// </summary>
        string AssemblyName { get; set; }
        /// <summary>
        /// Gets or sets the name of the class that this class is derived from
        /// </summary>
        IModelClass SuperClass { get; }
        /// <summary>
        /// The inheritance settings below are plain strings; nothing in this interface checks them
        /// against each other.
        /// </summary>
        string SuperClassName { get; set; }
        string SuperClassAssemblyName { get; set; }
        string SuperClassChildID { get; set; }
        string SuperClassDiscriminator { get; set; }
        string InheritanceType { get; set; }
        /// <summary>
        /// Gets or sets the table that this class is mapped to in the database
        /// </summary>
        string TableName { get; set; }
        /// <summary>
        /// Properties leaves these out and AllProperties includes them.
        /// </summary>
        IList<IModelProperty> PrimaryKeyProperties { get; }

        bool PrimaryKeyIsID { get; set; }
        /// <summary>
        /// Each alternate key lists its own properties through IModelKey.KeyProperties.
        /// </summary>
        IList<IModelKey> AlternateKeys { get; }
        bool HasSuperClass { get; }
        /// <summary>
        /// Read-only checks on the super class definition ID that tell null apart from empty.
        /// </summary>
        bool SuperClassDefIDIsEmpty { get; }
        bool SuperClassDefIDIsNotNullOrEmpty { get; }
        bool SuperClassDefIDIsNull { get; }
    }
}
