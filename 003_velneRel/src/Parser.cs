/*
 * Deserialises input into a CAMTDocument when type is "CAMT" in any letter case, otherwise returns
 * null.
 */
using _velneRel.CAMT;

namespace _velneRel
{
	public class Parser
	{
		public CAMTDocument Parse(string input, string type)
		{
			if (type.Equals("CAMT", System.StringComparison.OrdinalIgnoreCase))
			{
				return XmlConvert.DeserializeObject<CAMTDocument>(input);
			}
			return null;
		}
	}
}
