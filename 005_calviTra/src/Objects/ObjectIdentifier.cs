/*
 * Pairs an identifier code with a model version; the parameterless constructor leaves null and
 * zero for setting through the properties.
 */
namespace _calviTra.Objects
{
    public class ObjectIdentifier
    {
        public ObjectIdentifier() { }

        public ObjectIdentifier(string identifierCode, int modelVersion)
        {
            IdentifierCode = identifierCode;
            ModelVersion = modelVersion;
        }

        public string IdentifierCode { get; set; }

        public int ModelVersion { get; set; }
    }
}
