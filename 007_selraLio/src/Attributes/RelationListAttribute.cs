using System;

namespace _selraLio.Attributes
{
    /// <summary>
    /// This attribute indicates which foreign key should be used to query
    /// then database for the children in the relationship.
    /// </summary>
    public class RelationListAttribute : Attribute
    {
        /// <summary>
        /// Name of the foreign key column used to load the children of this relation.
        /// </summary>
        public string ForeignKey { get; private set; }

        /// <summary>
        /// The RelationListAttribute Constructor takes the foreign key value.
        /// </summary>
        public RelationListAttribute(string foreignKeyVal) 
        {
            ForeignKey = foreignKeyVal;
        }

        /// <summary>
        /// Returns the foreign key.
        /// </summary>
        public static string GetForeignKey(System.Reflection.PropertyInfo info)
        {
            // Inherited attributes are ignored. A property without the attribute gives null, not
            // an empty string.
            var attributies = info.GetCustomAttributes(typeof(RelationListAttribute), false);
            if (attributies.Length == 0) { return null; }
            else return ((RelationListAttribute)attributies[0]).ForeignKey;
        }
    }
}
