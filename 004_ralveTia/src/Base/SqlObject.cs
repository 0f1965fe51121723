using System.Collections.Generic;
using System.Linq;
using _selraLio.Attributes;
using _selraLio.Interfaces;

namespace _ralveTia.Base
{
    /// <summary>
    /// An object per row of the table named by the class's [Table] attribute; SqlBase.RetrieveObjects
    /// fills the [Column] properties.
    /// </summary>
    public abstract class SqlObject<T> where T : SqlObject<T>, new()
    {
        private static string Select => "select * from " + TableAttribute.GetAttribute(typeof(T)).Table;

        public static List<T> GetObjects(ISqlBase sqlBase)
        {
            return sqlBase.RetrieveObjects<T>(Select);
        }

        /// <summary>
        /// Rows matching the where clause, which may end with an order by.
        /// </summary>
        public static List<T> GetObjects(string where, ISqlBase sqlBase)
        {
            return sqlBase.RetrieveObjects<T>(Select + " where " + where);
        }

        public static T GetObject(string where, ISqlBase sqlBase)
        {
            return GetObjects(where, sqlBase).FirstOrDefault();
        }
    }
}
