/*
 * An ordered child collection of owner-to-related property pairs belonging to a DefRelationship;
 * the IEnumerable constructor hands its items to the base collection.
 */
using System.Collections;
using FireStarter.BO.Base;

namespace FireStarter.BO.Definitions
{
    internal class DefRelationshipKey : ViewableCol
        <DefRelationshipProp, DefRelationship>
    {
        public DefRelationshipKey() : base()
        {
        }

        public DefRelationshipKey(IEnumerable enumerable) : base(enumerable)
        {
        }

        public override string Description
        {
            get { return "Relationship Key"; }
        }

        /// <summary>
        /// Static, so every relationship key reports the same child-collection flag.
        /// </summary>
        private static bool _isChildCollection = true;

        public override bool IsChildCollection
        {
            get { return _isChildCollection; }
        }

        public override string Name
        {
            get { return "RelationshipKey"; }
        }
	}
}
