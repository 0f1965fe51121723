/*
 * Parses an XML string, reports whether it is related, and produces a result of type O.
 */
namespace _velneRel
{
    public interface IConditionaType<O>
    {
        bool Parse(string xml);
        bool IsRelated();
        O Process();
    }
}
