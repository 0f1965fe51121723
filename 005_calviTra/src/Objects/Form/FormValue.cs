/*
 * Holds one form field value in a normalised form. One constructor converts a Waarde received from
 * the form service into a type tag plus a string or nested value. The others take a raw value with
 * a declared type, given either as a FieldType or as a type string parsed by
 * FormTemplateField.FieldTypeFromString, and coerce it to that type. Lijst values nest: each row
 * becomes a list of FormValues built by the same Waarde constructor.
 */
using _calviTra.Kei.FormulierService;
using System;
using System.Linq;
using System.Collections.Generic;

using _selraLio;
using System.Globalization;

namespace _calviTra.Objects.Form
{
    /// <summary>
    /// bevat de naam / waarde van een veld in een form
    /// </summary>
    public class FormValue
    {
        public string ID { get; set; }
        public FieldType Type { get; set; }
        public object Value { get; set; }
        public object Content { get; set; }

        public FormValue()
        {
        }

        /// <summary>
        /// Numbers and dates are formatted with the invariant culture, so the text does not depend
        /// on the machine's locale; for example, 3.5 stays "3.5" rather than "3,5". Selections are
        /// joined with ", ", so ["a","b"] gives "a, b". A BinaireWaarde without Beschrijving, or
        /// any other Waarde subtype, throws ArgumentException. A null waarde throws
        /// NullReferenceException while that message is being built.
        /// </summary>
        public FormValue(string id, Waarde waarde)
        {
            ID = id;
            if (waarde is DatumTijd)
            {
                Type = FieldType.DatumTijd;
                Value = ((DatumTijd)waarde).Datum.ToString(CultureInfo.InvariantCulture);
            }
            else if (waarde is DecimaalGetal)
            {
                Type = FieldType.DecimaalGetal;
                Value = ((DecimaalGetal)waarde).Getal.ToString(CultureInfo.InvariantCulture);
            }
            else if (waarde is GeheelGetal)
            {
                Type = FieldType.GeheelGetal;
                Value = ((GeheelGetal)waarde).Getal.ToString();
            }
            else if (waarde is Indicator)
            {
                Type = FieldType.Indicator;
                Value = ((Indicator)waarde).Indicatie ? "true" : "false";
            }
            else if (waarde is Tekst)
            {
                Type = FieldType.Tekst;
                Value = ((Tekst)waarde).Waarde;
            }
            else if (waarde is Selectie)
            {
                Type = FieldType.Selectie;
                Value = string.Join(", ", ((Selectie) waarde).Waarde);
            }
            else if (waarde is Lijst)
            {
                Type = FieldType.Lijst;
                Value = new List<List<FormValue>>();
                foreach (LijstRegel rij in ((Lijst)waarde).Regels)
                    ((List<List<FormValue>>)Value).Add(rij.Gegevens.Select(g => new FormValue(g.Identificatie, g.Waarde)).ToList());
            }
            else if (waarde is BinaireWaarde afbeelding && afbeelding.Beschrijving != null)
            {
                Type = FieldType.Document;
                Value = afbeelding.Beschrijving;
            }
            else
                throw new ArgumentException(string.Format("Unknown type {0}", waarde.GetType()));
        }

        /// <summary>
        /// The parameter named Content is the attachment payload and is kept only for Afbeelding
        /// and Document; for every other type it is dropped.
        /// </summary>
        public FormValue(string id, FieldType type, object setValue, object Content = null)
        {
            ID = id;
            Type = type;
            switch (type)
            {
                case FieldType.Afbeelding:
                case FieldType.Document:
                    this.Content = Content;
                    Value = setValue?.ToString() ?? "";
                    break;
                case FieldType.Tekst:
                    Value = setValue?.ToString() ?? "";
                    break;
                case FieldType.Indicator:
                    // Only the text "1" gives true; "true", null or any other value gives false.
                    Value = (setValue?.ToString() ?? "0") == "1";
                    break;
                case FieldType.GeheelGetal:
                    if(setValue != null)
                        Value = Convert.ToInt32(setValue);
                    else
                        Value = "0";
                    break;
                case FieldType.DecimaalGetal:
                    if (setValue != null)
                        Value = Convert.ToDecimal(setValue);
                    else
                        Value = "0";
                    break;
                case FieldType.DatumTijd:
                    Value = setValue.DetermineDateTime();
                    break;
                case FieldType.Selectie:
                    Value = setValue?.ToString() ?? "";
                    break;
                case FieldType.Lijst:
                    Value = setValue;
                    break;
                default:
                    throw new ArgumentException(string.Format("Unimplemented type {0}", type));
            }
        }

        /// <summary>
        /// An unknown type string throws ApplicationException from the parser before any property
        /// is set.
        /// </summary>
        public FormValue(string id, string type, object setValue, object Content = null) : this(id, FormTemplateField.FieldTypeFromString(type), setValue, Content)
        {

        }
    }


}
