/*
 * Wraps a dictionary so its entries read and write as dynamic members, ignoring case by lowering
 * every key on entry and every member name on access.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;

namespace _selraLio.Types
{
    public class DynamicDictionary : DynamicObject
    {
        private Dictionary<string, dynamic> dictionary = new Dictionary<string, dynamic>();

        public int Count
        {
            get
            {
                return dictionary.Count;
            }
        }

        public DynamicDictionary(IDictionary<string, dynamic> obj)
        {
            // Keys differing only in case collide after ToLower, and Add then throws
            // ArgumentException.
            foreach (var key in obj.Keys)
                dictionary.Add(key.ToLower(), obj[key]);
        }

        public DynamicDictionary(IDictionary<object, dynamic> obj)
        {
            foreach (var key in obj.Keys)
                dictionary.Add(key.ToString().ToLower(), obj[key]);
        }

        public override bool TryGetMember(GetMemberBinder binder, out dynamic result)
        {
            string propertyName = binder.Name.ToLower();

            // A missing name returns false, which makes the runtime binder throw rather than yield
            // null.
            return dictionary.TryGetValue(propertyName, out result);
        }

        public override bool TrySetMember(SetMemberBinder binder, dynamic value)
        {
            dictionary[binder.Name.ToLower()] = value;

            return true;
        }
    }
}
