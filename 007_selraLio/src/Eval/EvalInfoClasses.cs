/*
 * Plain property holders for evaluation metadata. One carries an id with the same name,
 * description and aliases that TranslateAttribute holds. The other carries a reflected method with
 * its declaring type, named parameters and a background flag.
 */
using System.Collections.Generic;
using System.Reflection;

namespace _selraLio.Eval
{
    public class EvalTranslateInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string[] Aliasses { get; set; }
    }

    public class EvalMethodInfo
    {
        public string Name { get; set; }
        public string Description { get; set; }

        public TypeInfo ClassTypeInfo { get; set; }

        public MethodInfo MethodInfo { get; set; }

        public Dictionary<string, object> Parameters { get; set; }

        public bool BackGround {get; set; }
    }
}
