namespace FireStarter.CodeGeneration
{
    /// <summary>
    /// Represents a relationship
    /// </summary>
    public interface IModelRelationship : IModelElement
    {
        /// <summary>
        /// Gets or sets the name of the relationship
        /// </summary>
        string RelationshipName { get; set; }
        /// <summary>
        /// Gets or sets the class name that the relationship is to
        /// </summary>
        string RelatedClass { get; set; }
        /// <summary>
        /// Gets or sets the name of the assembly that the class exists in
        /// </summary>
        string RelatedAssembly { get; set; }
        /// <summary>
        /// Gets or sets whether the relationship is a collection object
        /// </summary>
        bool IsMultiple { get; set; }
        /// <summary>
        /// Gets or sets the property of the class that this relationship belongs to
        /// </summary>
        IModelProperty Property { get; set; }
        /// <summary>
        /// Gets or sets the property of the related class
        /// </summary>
        IModelProperty RelatedProperty { get; set; }
        /// <summary>
        /// Gets or sets the name of the related class' property
        /// </summary>
        string RelatedPropertyName { get; set; }
        /// <summary>
        /// Gets or sets the name of this class' property.
        /// </summary>
        string PropertyName { get; set; }
        /// <summary>
        /// What to do with the relationship if the parent is deleted
        /// </summary>
        string DeleteParentAction { get; set; }
    }
}
