using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace _calviTra
{
    /// <summary>
    /// An answer from a KEI service that was not processed correctly, with the service's messages.
    /// Each service reference has its own generated Verwerkingsresultaat and Melding types, so the
    /// messages are read by property name.
    /// </summary>
    public class KeiException : Exception
    {
        public List<KeiMelding> Meldingen { get; } = new List<KeiMelding>();

        /// <summary>
        /// The messages on one line each, e.g. "Ongeldigewaarde: Waarde te lang (veld1)".
        /// </summary>
        public string ExtraMessage => string.Join("\r\n", Meldingen.Select(m => m.Code + ": " + m.Omschrijving + (string.IsNullOrEmpty(m.Gegeven) ? "" : " (" + m.Gegeven + ")")));

        protected KeiException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected void AddMeldingen(object verwerkingsresultaat)
        {
            var meldingen = verwerkingsresultaat?.GetType().GetProperty("Meldingen")?.GetValue(verwerkingsresultaat) as Array;
            if (meldingen == null)
            {
                return;
            }
            foreach (var melding in meldingen)
            {
                Meldingen.Add(new KeiMelding
                {
                    Code = GetText(melding, "Code"),
                    Omschrijving = GetText(melding, "Omschrijving"),
                    Gegeven = GetText(melding, "Gegeven"),
                    Identificatie = GetText(melding, "Identificatie")
                });
            }
        }

        private static string GetText(object source, string property)
        {
            return source.GetType().GetProperty(property)?.GetValue(source)?.ToString();
        }
    }

    /// <summary>
    /// KeiException for the answers of one service reference; T is that reference's Antwoord.
    /// </summary>
    public class KeiException<T> : KeiException
    {
        /// <summary>
        /// From the Verwerkingsresultaat of an answer that came back not correctly processed.
        /// </summary>
        public KeiException(object verwerkingsresultaat) : base("KEI heeft het verzoek niet correct verwerkt", null)
        {
            AddMeldingen(verwerkingsresultaat);
        }

        /// <summary>
        /// From a SOAP fault whose detail is the service's Antwoord.
        /// </summary>
        public KeiException(FaultException fault, T detail) : base(fault.Message, fault)
        {
            AddMeldingen(detail?.GetType().GetProperty("Verwerkingsresultaat")?.GetValue(detail));
        }
    }
}
