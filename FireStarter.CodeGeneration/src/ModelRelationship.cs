namespace FireStarter.CodeGeneration
{
    /// <summary>
    /// Represents a relationship
    /// </summary>
    public class ModelRelationship : IModelRelationship
    {
        /// <summary>
        /// The name of the relationship
        /// </summary>
        public string RelationshipName { get; set; }
        
        /// <summary>
        /// The class name that the relationship is to
        /// </summary>
        public string RelatedClass { get; set; }
        
        /// <summary>
        /// The name of the assembly that the class exists in
        /// </summary>
        public string RelatedAssembly { get; set; }

        /// <summary>
        /// Indicates whether the relationship is a collection object
        /// </summary>
        public bool IsMultiple { get; set; }

        /// <summary>
        /// The class that this relationship belongs to
        /// </summary>
        public IModelElement Parent { get; set; }

        /// <summary>
        /// The property of the class that this relationship belongs to
        /// </summary>
        public IModelProperty Property { get; set; }

        /// <summary>
        /// The property of the related class
        /// </summary>
        public IModelProperty RelatedProperty { get; set; }

        /// <summary>
        /// The name of the property of the related class
        /// </summary>
        public string RelatedPropertyName { get { return RelatedProperty.PropertyName; } set { } }
        /// <summary>
        /// The name of the property of this class
        /// </summary>
        public string PropertyName { get { return Property.PropertyName; } set { } }
        /// <summary>
        /// What to do with the relationship if the parent is deleted
        /// </summary>
        public string DeleteParentAction { get; set; }
    }
}
