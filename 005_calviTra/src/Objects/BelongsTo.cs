/*
 * Pairs an identifier with an ObjectType and maps type names to ObjectType values.
 */
using System;

namespace _calviTra.Objects
{
    public class BelongsTo
    {
        public string ID { get; set; }

        public ObjectType ObjectType { get; set; }

        /// <summary>
        /// Lowercases the input first, so "Zaak" and "ZAAK" both give ObjectType.Zaak. A null
        /// string throws at ToLower, and an unmatched name throws ApplicationException containing
        /// that name.
        /// </summary>
        public static ObjectType ObjectTypeFromString(string objectTypeString)
        {
            switch (objectTypeString.ToLower())
            {
                case "bericht": return ObjectType.Bericht;
                case "document": return ObjectType.Document;
                case "formulier": return ObjectType.Formulier;
                case "formuliersjabloon": return ObjectType.FormulierSjabloon;
                case "persoon": return ObjectType.Persoon;
                case "taak": return ObjectType.Taak;
                case "zaak": return ObjectType.Zaak;
                case "beslissing": return ObjectType.Beslissing;
            }

            throw new ApplicationException("Type " + objectTypeString + " unknown.");
        }
    }
}
