/*
 * Holds one attachment's bytes with content type, form version, element identifier, description
 * and error text; Beschrijving is settable only within this assembly.
 */
namespace _calviTra.Objects
{
    public class WusAttachment
    {
        public string ContextType { get; set; }

        public byte[] Content { get; set; }

        public string FormVersion { get; set; }

        public string ElementIdentificatie { get; set; }

        public string Error { get; set; }

        public string Beschrijving { get; internal set; }
    }
}
