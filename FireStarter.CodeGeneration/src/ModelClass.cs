using System.Collections.Generic;

namespace FireStarter.CodeGeneration
{
    /// <summary>
    /// Represents a business object
    /// </summary>
    public class ModelClass : IModelClass
    {
        public ModelClass()
        {
            // Starts empty, so callers can add to each list without checking for null first.
            Properties = new List<IModelProperty>();
            PrimaryKeyProperties = new List<IModelProperty>();
            AlternateKeys = new List<IModelKey>();
            Relationships = new List<IModelRelationship>();
        }

        public IModelElement Parent { get; set; }

        public string ClassName { get; set; }

        public string DisplayName { get; set; }

        public string AssemblyName { get; set; }

        public string TableName { get; set; }

        public IList<IModelProperty> Properties { get; private set; }

        public IList<IModelProperty> PrimaryKeyProperties { get; private set; }

        /// <summary>
        /// Properties, then any primary key property that is not already among them.
        /// </summary>
        public IList<IModelProperty> AllProperties
        {
            get
            {
                List<IModelProperty> all = new List<IModelProperty>(Properties);
                foreach (IModelProperty property in PrimaryKeyProperties)
                {
                    if (!all.Contains(property)) all.Add(property);
                }
                return all;
            }
        }

        public IList<IModelRelationship> Relationships { get; private set; }

        public IList<IModelRelationship> AllRelationships
        {
            get
            {
                List<IModelRelationship> all = new List<IModelRelationship>(Relationships);
                if (SuperClass != null) all.AddRange(SuperClass.AllRelationships);
                return all;
            }
        }

        public bool PrimaryKeyIsID { get; set; }

        public IList<IModelKey> AlternateKeys { get; private set; }

        /// <summary>
        /// The class named SuperClassName among the classes of the project that is this class's
        /// parent; null when there is no such project or class.
        /// </summary>
        public IModelClass SuperClass
        {
            get
            {
                IModelProject project = Parent as IModelProject;
                if (!HasSuperClass || project == null) return null;
                foreach (IModelClass modelClass in project.ModelClasses)
                {
                    if (modelClass.ClassName == SuperClassName) return modelClass;
                }
                return null;
            }
        }

        public string SuperClassName { get; set; }

        public string SuperClassAssemblyName { get; set; }

        public string SuperClassChildID { get; set; }

        public string SuperClassDiscriminator { get; set; }

        public string InheritanceType { get; set; }

        public bool HasSuperClass
        {
            get { return !string.IsNullOrEmpty(SuperClassName); }
        }

        public bool SuperClassDefIDIsEmpty
        {
            get { return SuperClassChildID != null && SuperClassChildID.Length == 0; }
        }

        public bool SuperClassDefIDIsNotNullOrEmpty
        {
            get { return !string.IsNullOrEmpty(SuperClassChildID); }
        }

        public bool SuperClassDefIDIsNull
        {
            get { return SuperClassChildID == null; }
        }
    }
}
