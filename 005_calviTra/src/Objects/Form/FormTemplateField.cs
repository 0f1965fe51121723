/*
 * Describes the fields of a form template. FieldTypeFromString normalises a type string to a
 * FieldType, folding aliases such as datum, euro or memo onto the base types.
 * FormTemplateFieldFactory uses that type to create the matching subclass with Type already set,
 * ready for its type-specific limits and options to be filled in. FormValue uses the same parser,
 * so both accept the same type strings.
 */
using System;
using System.Collections.Generic;

namespace _calviTra.Objects.Form
{
    public class FormTemplateField
    {
        public string ID { get; set; }
        public FieldType Type { get; set; }
        public bool IndicatorReadOnly { get; set; }
        public bool IndicatorExtraValidation { get; set; }
        public bool IndicatorRelevant { get; set; }
        public bool IndicatorMandatory { get; set; }

        public bool parentMandatory { get; set; }
        public bool parentRelevant { get; set; }

        /// <summary>
        /// Matching ignores case and strips all trailing '1' characters, so "Tekst1" and "TEKST"
        /// both give Tekst and "datum11" gives DatumTijd. Several aliases map onto one type: datum
        /// to DatumTijd, euro to DecimaalGetal, janee to Indicator, memo to Tekst, mime and optie
        /// to Selectie, and bijlagen to Document. A null string throws NullReferenceException; any
        /// other unknown name throws ApplicationException carrying the original text.
        /// </summary>
        public static FieldType FieldTypeFromString(string fieldTypeString)
        {
            switch (fieldTypeString.ToLower().TrimEnd('1'))
            {
                case "tekst":
                    return FieldType.Tekst;
                case "indicator":
                    return FieldType.Indicator;
                case "geheelgetal":
                    return FieldType.GeheelGetal;
                case "decimaalgetal":
                    return FieldType.DecimaalGetal;
                case "datumtijd":
                    return FieldType.DatumTijd;
                case "selectie":
                    return FieldType.Selectie;
                case "afbeelding":
                    return FieldType.Afbeelding;
                case "document":
                    return FieldType.Document;
                case "lijst":
                    return FieldType.Lijst;
                case "datum":
                    return FieldType.DatumTijd;
                case "euro":
                    return FieldType.DecimaalGetal;
                case "janee":
                    return FieldType.Indicator;
                case "memo":
                    return FieldType.Tekst;
                case "mime":
                    return FieldType.Selectie;
                case "optie":
                    return FieldType.Selectie;
                case "bijlagen":
                    return FieldType.Document;
                default:
                    throw new ApplicationException("Type " + fieldTypeString + " unknown.");
            }
        }

        /// <summary>
        /// Parses the string first, so an unknown type string throws before any object is made.
        /// Indicator has no subclass and gets a plain FormTemplateField. A FieldType outside the
        /// listed cases yields a plain field with Type left at its default.
        /// </summary>
        public static FormTemplateField FormTemplateFieldFactory(string fieldTypeString)
        {
            switch (FieldTypeFromString(fieldTypeString))
            {
                case FieldType.Tekst:
                    return new FormTemplateStringField { Type = FieldType.Tekst };
                case FieldType.Indicator:
                    return new FormTemplateField() { Type = FieldType.Indicator };
                case FieldType.GeheelGetal:
                    return new FormTemplateIntField { Type = FieldType.GeheelGetal };
                case FieldType.DecimaalGetal:
                    return new FormTemplateDecimalField { Type = FieldType.DecimaalGetal };
                case FieldType.DatumTijd:
                    return new FormTemplateDateTimeField { Type = FieldType.DatumTijd };
                case FieldType.Selectie:
                    return new FormTemplateSelectionField { Type = FieldType.Selectie };
                case FieldType.Afbeelding:
                    return new FormTemplateImageField { Type = FieldType.Afbeelding };
                case FieldType.Document:
                    return new FormTemplateDocumentField { Type = FieldType.Document };
                case FieldType.Lijst:
                    return new FormTemplateListField { Type = FieldType.Lijst };
                default:
                    return new FormTemplateField();
            }
        }
    }

    public class FormTemplateDateTimeField : FormTemplateField
    {
        public bool IndicatorDate { get; set; }
    }

    public class FormTemplateDecimalField : FormTemplateField
    {
        public decimal Maximum { get; set; }
        public decimal Minimum { get; set; }
        public int Precision { get; set; }
    }

    public class FormTemplateIntField : FormTemplateField
    {
        public int Maximum { get; set; }
        public int Minimum { get; set; }
    }

    /// <summary>
    /// IndicatorMultipleSelect is nullable, so an absent value stays distinguishable from false.
    /// </summary>
    public class FormTemplateSelectionField : FormTemplateField
    {
        public Dictionary<string, string> PossibleValues { get; set; }
        public bool? IndicatorMultipleSelect { get; set; }
    }

    public class FormTemplateStringField : FormTemplateField
    {
        public bool IndicatorMultipleLine { get; set; }
        public int MaximumLength { get; set; }
    }

    public class FormTemplateImageField : FormTemplateField
    {
        public List<string> ContentAccepted { get; set; }
    }

    /// <summary>
    /// Adds nothing to the image field, yet the factory still creates this type for Document, so
    /// callers can tell the two apart by class.
    /// </summary>
    public class FormTemplateDocumentField : FormTemplateImageField
    {
        // zelfde als imageField voorlopig
    }

    /// <summary>
    /// Data holds nested field templates keyed by string, and each entry can itself be any
    /// FormTemplateField subclass, including another list.
    /// </summary>
    public class FormTemplateListField : FormTemplateField
    {
        public Dictionary<string, FormTemplateField> Data { get; set; }
    }
}
