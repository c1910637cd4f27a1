/*
 * A child collection of relationships under a DefClass that can find an existing relationship
 * equivalent to a given one.
 */
using System;
using System.Collections;
using FireStarter.BO.Base;

namespace FireStarter.BO.Definitions
{
    internal class DefRelationships : ViewableCol<DefRelationship, DefClass>
    {
        public DefRelationships() : base()
		{
		}

        public DefRelationships(IEnumerable enumerable) : base(enumerable)
        {
        }


        /// <summary>
        /// Returns the first relationship that has the same RelatedClass and the same number of key
        /// pairs, and whose every pair has a pair in the target with the same owner and related
        /// property objects. Returns null when none matches.
        /// </summary>
        public DefRelationship FindMatchingRelationship(DefRelationship defRelationshipToMatch)
        {
            return ChildrenList().Find(delegate(DefRelationship obj)
            {
                if (obj.RelatedClass != defRelationshipToMatch.RelatedClass) return false;
                DefRelationshipKey relationshipProperties = defRelationshipToMatch.RelationshipProperties;
                // Once the counts are equal, finding each candidate pair in the target decides the
                // match, so two relationships with empty keys and the same related class match.
                if (obj.RelationshipProperties.Count != relationshipProperties.Count) return false;
                foreach (DefRelationshipProp relationshipProp in obj.RelationshipProperties)
                {
                    DefRelationshipProp tempRelPropItem = relationshipProperties.ChildrenList().Find(
                        delegate(DefRelationshipProp tempRelProp)
                        {
                            return tempRelProp.OwnerProperty == relationshipProp.OwnerProperty
                               && tempRelProp.RelatedProperty == relationshipProp.RelatedProperty;
                        });
                    if (tempRelPropItem == null)
                    {
                        return false;
                    }
                }
                return true;
            });
        }

        public override string Description
        {
            get { return "Relationships"; }
        }

        private static bool _isChildCollection = true;

        public override bool IsChildCollection
        {
            get { return _isChildCollection; }
        }

        public override string Name
        {
            get { return "Relationships"; }
        }
    }
}
