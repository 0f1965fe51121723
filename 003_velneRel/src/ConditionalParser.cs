/*
 * Runs each registered type against the same XML. Every call creates a fresh instance of each type
 * and keeps it if Parse returns true. The first kept one whose IsRelated holds produces the
 * result; if none does, the result is default(O).
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace _velneRel
{
	public class ConditionalParser<O>
	{
		public List<Type> ParserTypes { get; private set; } = new List<Type>();
		public void AddXmlParser<T>() where T : IConditionaType<O>
		{
			ParserTypes.Add(typeof(T));
		}
		public O Process(string xml)
		{
			var iconditionalctypes = new List<IConditionaType<O>>();

			foreach (var ctype in ParserTypes)
			{
				// Activator.CreateInstance needs a public parameterless constructor on every
				// registered type.
				var itype = (IConditionaType<O>)Activator.CreateInstance(ctype);
				var ready = itype.Parse(xml);
				if (ready)
				{
					iconditionalctypes.Add(itype);
				}
			}

			var i = iconditionalctypes.FirstOrDefault(x => x.IsRelated());
			return i == null ? default(O) : i.Process();
		}
	}
}
