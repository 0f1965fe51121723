/*
 * Turns form template specifications fetched through FormService into FormTemplate objects, and
 * turns a FormTemplate into an editor ModelDescriptor. GetTemplate or the implicit conversion
 * fills Fields, Rules, Sections and AllFields from the service's specification. ToModelDescriptor
 * then walks Sections in order and builds one editor field per element, joining each element with
 * its template field, its relevance rules and any saved value. Relevance rules become Conditional
 * trees through CreateRequired, which CreateVisible and IsRelevant reuse to decide visibility
 * against a filled-in ModelDescriptor.
 */
using _calviTra.Kei.FormulierService;
using _calviTra.Services;
using _selraLio.Editor;
using _selraLio.Editor.Components.Conditionals;
using _selraLio.Editor.Fields;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Newtonsoft.Json;

namespace _calviTra.Objects.Form
{
    /// <summary>
    /// Read-only shape of a form template; apart from ServiceID, properties are set only by code in
    /// this class.
    /// </summary>
    public class FormTemplate
    {
        /// <summary>
        /// Identifies which FormService instance the template came from, and is copied into forms
        /// made by CreateNewForm.
        /// </summary>
        public string ServiceID { get; set; }
        public string ID { get; private set; }
        public string Title { get; private set; }
        public string FormType { get; private set; }
        public int ModelVersion { get; private set; }
        public bool IndicatorCreationPossible { get; private set; }
        public bool IndicatorConceptPossible { get; private set; }
        public string Description { get; private set; }
        public DateTime? ValidFrom { get; private set; }
        public DateTime? ValidUntil { get; private set; }
        /// <summary>
        /// Holds top-level fields only, keyed by identifier; the children of a list field stay
        /// inside that field's Data.
        /// </summary>
        public Dictionary<string, FormTemplateField> Fields { get; private set; } = new Dictionary<string, FormTemplateField>();
        /// <summary>
        /// Every field from every nesting level in one dictionary, so IsRelevant can find nested
        /// list children; it is not serialized to JSON.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, FormTemplateField> AllFields { get; private set; } = new Dictionary<string, FormTemplateField>();
        /// <summary>
        /// Relevance rules; each rule names the field it governs in RuleFieldID, and several rules
        /// for one field are OR-ed together.
        /// </summary>
        public List<FormTemplateRule> Rules { get; private set; } = new List<FormTemplateRule>();
        /// <summary>
        /// Sections decide the order and grouping in ToModelDescriptor; a field that appears in no
        /// section gets no editor field.
        /// </summary>
        public List<FormTemplateSection> Sections { get; private set; } = new List<FormTemplateSection>();

        /// <summary>
        /// Used by the object initializers inside this class, which set the private setters
        /// directly.
        /// </summary>
        private FormTemplate()
        {
        }

        public FormTemplate(string id, int modelVersion)
        {
            ID = id;
            ModelVersion = modelVersion;
        }

        /// <summary>
        /// Fetches the full template from the chosen service and then overwrites ID, ModelVersion
        /// and ServiceID with the requested values, because the specification conversion does not
        /// fill ID or ModelVersion. The raw service response is handed back through json.
        /// </summary>
        public static FormTemplate GetTemplate(string id, int modelVersion, string tracePath, out string json, string serviceId = "")
        {
            FormTemplate template = FormService.GetService(serviceId, tracePath).GetFormTemplate(id, modelVersion, out json);
            template.ID = id;
            template.ModelVersion = modelVersion;
            template.ServiceID = serviceId;
            return template;
        }

        /// <summary>
        /// Passes the service's element info back unchanged, as an untyped object.
        /// </summary>
        public static object Vraag(string templateIdentifier, string fieldIdentifier, string tracePath, string serviceId = "")
        {
            var template = FormService.GetService(serviceId, tracePath).GetElementInfo(templateIdentifier, fieldIdentifier);
            return template;
        }

        /// <summary>
        /// Returns lightweight templates for listing: only ID, Title, ModelVersion, validity dates
        /// and ServiceID are filled, while Fields, Rules and Sections stay empty.
        /// </summary>
        public static List<FormTemplate> GetAvailableTemplates(string tracePath, string serviceId = "")
        {
            var templates = FormService.GetService(serviceId, tracePath).GetAvailableTemplates();

            // A missing begin or end date gives null through the null-conditional access; a
            // present date is converted to local time.
            var result = templates.Select(t => new FormTemplate
                {
                    ID = t.Identificatie,
                    Title = t.Titel,
                    ModelVersion = t.ModelVersie,
                    ValidFrom = t.BeginDatum?.Datum.ToLocalTime(),
                    ValidUntil = t.EindDatum?.Datum.ToLocalTime(),
                    ServiceID = serviceId
                })
                .ToList();
            return result;
        }

        /// <summary>
        /// Builds one template field from a service data element, recursing into list elements. The
        /// runtime class name of gegeven picks both the field subclass and its FieldType, so each
        /// cast in the switch relies on the factory returning the subclass that matches that type.
        /// </summary>
        private static FormTemplateField CreateFormTemplateField(Gegeven1 gegeven)
        {
            var field = FormTemplateField.FormTemplateFieldFactory(gegeven.GetType().Name);
            field.ID = gegeven.Identificatie;
            field.Type = FormTemplateField.FieldTypeFromString(gegeven.GetType().Name);
            field.IndicatorReadOnly = gegeven.IndicatieAlleenLezen;
            field.IndicatorExtraValidation = gegeven.IndicatieExtraValidatie;
            field.IndicatorRelevant = gegeven.IndicatieRelevant;
            field.IndicatorMandatory = gegeven.IndicatieVerplicht;

            // Only type-specific settings are copied here; the shared flags were set above.
            switch (field.Type)
            {
                // The maximum length set here later drives both the length validation and its
                // warning text in CreateField.
                case FieldType.Tekst:
                    ((FormTemplateStringField)field).IndicatorMultipleLine = ((Tekst1)gegeven).IndicatieMeerregelig;
                    ((FormTemplateStringField)field).MaximumLength = ((Tekst1)gegeven).MaximaleLengte;
                    break;
                case FieldType.Indicator:
                    break;
                case FieldType.GeheelGetal:
                    ((FormTemplateIntField)field).Minimum = ((GeheelGetal1)gegeven).Minimum;
                    ((FormTemplateIntField)field).Maximum = ((GeheelGetal1)gegeven).Maximum;
                    break;
                case FieldType.DecimaalGetal:
                    ((FormTemplateDecimalField)field).Minimum = ((DecimaalGetal1)gegeven).Minimum;
                    ((FormTemplateDecimalField)field).Maximum = ((DecimaalGetal1)gegeven).Maximum;
                    ((FormTemplateDecimalField)field).Precision = ((DecimaalGetal1)gegeven).Precisie;
                    break;
                case FieldType.DatumTijd:
                    ((FormTemplateDateTimeField)field).IndicatorDate = ((DatumTijd1)gegeven).IndicatieDatum;
                    break;
                // Possible values are keyed by identifier with their display text as the value; a
                // duplicate identifier makes ToDictionary throw.
                case FieldType.Selectie:
                    ((FormTemplateSelectionField)field).PossibleValues = ((Selectie1)gegeven).MogelijkeWaarden.ToDictionary(p => p.Identificatie, p => p.Tekst);
                    ((FormTemplateSelectionField)field).IndicatorMultipleSelect = ((Selectie1)gegeven).IndicatieMeerkeuze;
                    break;
                // Accepted content types are stored as their string forms and later passed to the
                // file field as FileTypes.
                case FieldType.Afbeelding:
                    ((FormTemplateImageField)field).ContentAccepted = ((Afbeelding)gegeven).ToegestaneContent.Select(c => c.ToString()).ToList();
                    break;
                case FieldType.Document:
                    ((FormTemplateDocumentField)field).ContentAccepted = ((Document)gegeven).ToegestaneContent.Select(c => c.ToString()).ToList();
                    break;
                // Nested elements become a dictionary keyed by identifier, built by recursion, so
                // lists inside lists are supported to any depth.
                case FieldType.Lijst:
                    ((FormTemplateListField)field).Data = ((Lijst1)gegeven).Gegevens.ToDictionary(g => g.Identificatie, g => CreateFormTemplateField(g));
                    break;
            }

            return field;
        }

        /// <summary>
        /// Converts a service specification into a template. ID and ModelVersion are not set here;
        /// GetTemplate sets them afterwards.
        /// </summary>
        public static implicit operator FormTemplate(FormulierSjabloonSpecificatie template)
        {
            // Each relevance rule keeps the left field, and from the right operand either a
            // literal value (TestValue) or a second field (TestFieldID2). CreateRequired later
            // uses an empty TestFieldID2 to pick a comparison against the value. The operator is
            // stored as its enum name text.
            FormTemplate ft = new FormTemplate
            {
                Title = template.Titel,
                FormType = template.SoortFormulier,
                IndicatorCreationPossible = template.IndicatieAanmakenMogelijk,
                IndicatorConceptPossible = template.IndicatieConceptMogelijk,
                Description = template.ToelichtingFormulier,
                Fields = template.Gegevens.ToDictionary(x => x.Identificatie, y => CreateFormTemplateField(y)),
                Rules = template.Relevantieregels.Select(r => new FormTemplateRule
                {
                    RuleFieldID = r.RelevantGegevenIdentificatie,
                    TestFieldID1 = (r.LinkerOperand as GegevenOperand)?.GegevenIdentificatie,
                    TestValue = (r.RechterOperand as WaardeOperand) is { } rechterOperand ? GetValue(rechterOperand.Waarde) : null,
                    TestFieldID2 = (r.RechterOperand as GegevenOperand)?.GegevenIdentificatie,
                    TestComparison = r.Operator.ToString()
                }).ToList(),
                Sections = template.Secties.Select(s => new FormTemplateSection(s)).ToList(),
                AllFields = FlattenFields(new Dictionary<string, FormTemplateField>(), template.Gegevens.ToDictionary(x => x.Identificatie, y => CreateFormTemplateField(y)), true, true)
            };

            return ft;
        }

        /// <summary>
        /// Adds every field to result depth-first, each list before its children. Dictionary.Add
        /// throws if one identifier occurs at two levels, so identifiers must be unique across the
        /// whole tree. Called with the root dictionary, true and true.
        /// </summary>
        private static Dictionary<string, FormTemplateField> FlattenFields(Dictionary<string, FormTemplateField> result, Dictionary<string, FormTemplateField> fields, bool parentMandatory, bool parentRelevant)
        {
            foreach (var x in fields)
            {
                switch (x.Value.Type)
                {
                    // The list field itself is kept as well, so IsRelevant can look up the list's
                    // own key as well as its children.
                    case FieldType.Lijst:
                        result.Add(x.Key, x.Value);
                        FlattenFields(result, ((FormTemplateListField)x.Value).Data, parentMandatory && x.Value.IndicatorMandatory, parentRelevant && x.Value.IndicatorRelevant);
                        break;
                    default:
                        result.Add(x.Key, x.Value);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Unwraps a rule's literal operand into a plain CLR value so the editor conditionals can
        /// compare against it; null stays null.
        /// </summary>
        private static object GetValue(EnkelvoudigeWaarde waarde)
        {
            if (waarde == null)
            {
                return null;
            }
            else if (waarde is DatumTijd datumTijd)
            {
                return datumTijd.Datum;
            }
            else if (waarde is DecimaalGetal decimaalGetal)
            {
                return decimaalGetal.Getal;
            }
            else if (waarde is GeheelGetal geheelGetal)
            {
                return geheelGetal.Getal;
            }
            else if (waarde is Indicator indicator)
            {
                return indicator.Indicatie;
            }
            else if (waarde is Tekst tekst)
            {
                return tekst.Waarde;
            }
            // Any other value type falls back to its ToString text.
            return waarde.ToString();
        }

        /// <summary>
        /// Builds the condition under which a field counts as required or visible. Not mandatory
        /// gives constant false; mandatory and relevant gives constant true; otherwise the field's
        /// rules are each turned into a conditional and OR-ed. Example: mandatory true, relevant
        /// false, with one rule "IsGelijkAan" comparing field A with value 5, gives
        /// Or(EqualsValue(A, 5)).
        /// </summary>
        private Conditional CreateRequired(bool mandatory, bool relevant, IEnumerable<FormTemplateRule> rules)
        {
            if (!mandatory)
            {
                return new ConditionalConstant(false);
            }
            else if (relevant)
            {
                return new ConditionalConstant(true);
            }

            return new ConditionalOr(rules
                .Select(r =>
                {
                    // The comparison text is lower-cased and has underscores and spaces removed,
                    // so "Is_Gelijk Aan" and "IsGelijkAan" both become "isgelijkaan".
                    switch (r.TestComparison.ToLower().Replace("_", "").Replace(" ", ""))
                    {
                        case "heeftwaarde":
                            return (Conditional)new ConditionalNull(r.TestFieldID1, false);

                        // Without a second field the left field is compared with the literal
                        // TestValue; otherwise the two fields are compared with each other.
                        case "isgelijkaan":
                            if (string.IsNullOrEmpty(r.TestFieldID2))
                            {
                                return new ConditionalEqualsValue(r.TestFieldID1, r.TestValue);
                            }
                            else
                            {
                                return new ConditionalEquals(r.TestFieldID1, r.TestFieldID2);
                            }

                        case "isgroterdan":
                            if (string.IsNullOrEmpty(r.TestFieldID2))
                            {
                                // TestValue is converted to decimal, so an integer or decimal
                                // operand both work; a text operand that is not a number fails here.
                                return new ConditionalGreaterThanValue(r.TestFieldID1, Convert.ToDecimal(r.TestValue, System.Globalization.NumberFormatInfo.InvariantInfo));
                            }
                            else
                            {
                                throw new NotImplementedException("ConditionalGreaterThan not yet implemented.");
                            }

                        // Greater-or-equal is built as greater-than OR equal-to; for a TestValue
                        // of 3, a field value of 3 passes through the equals branch.
                        case "isgroterofgelijkaan":
                            if (string.IsNullOrEmpty(r.TestFieldID2))
                            {
                                return new ConditionalOr(
                                    new ConditionalGreaterThanValue(r.TestFieldID1, Convert.ToDecimal(r.TestValue, System.Globalization.NumberFormatInfo.InvariantInfo)),
                                    new ConditionalEqualsValue(r.TestFieldID1, r.TestValue));
                            }
                            else
                            {
                                throw new NotImplementedException("ConditionalGreaterThan not yet implemented.");
                            }

                        case "iskleinerdan":
                            if (string.IsNullOrEmpty(r.TestFieldID2))
                            {
                                return new ConditionalSmallerThanValue(r.TestFieldID1, Convert.ToDecimal(r.TestValue, System.Globalization.NumberFormatInfo.InvariantInfo));
                            }
                            else
                            {
                                throw new NotImplementedException("ConditionalSmallerThan not yet implemented.");
                            }

                        case "iskleinerofgelijkaan":
                            if (string.IsNullOrEmpty(r.TestFieldID2))
                            {
                                return new ConditionalOr(
                                    new ConditionalSmallerThanValue(r.TestFieldID1, Convert.ToDecimal(r.TestValue, System.Globalization.NumberFormatInfo.InvariantInfo)),
                                    new ConditionalEqualsValue(r.TestFieldID1, r.TestValue));
                            }
                            else
                            {
                                throw new NotImplementedException("ConditionalSmallerThan not yet implemented.");
                            }

                        // Both spellings map to the negation of the equality check.
                        case "isnietgelijkaan":
                        case "isongelijkaan":
                            if (string.IsNullOrEmpty(r.TestFieldID2))
                            {
                                return new ConditionalNot(new ConditionalEqualsValue(r.TestFieldID1, r.TestValue));
                            }
                            else
                            {
                                return new ConditionalNot(new ConditionalEquals(r.TestFieldID1, r.TestFieldID2));
                            }

                        // An unrecognised comparison stops building the whole condition.
                        default:
                            throw new ApplicationException($"Unknown rule comparison: '{r.TestComparison}'.");
                    }
                })
                .ToArray());
        }

        /// <summary>
        /// Passing mandatory as true leaves the result depending on relevance and rules alone: a
        /// relevant field is always visible, and any other field is visible when one of its rules
        /// holds.
        /// </summary>
        private Conditional CreateVisible(bool relevant, IEnumerable<FormTemplateRule> rules)
        {
            return CreateRequired(true, relevant, rules);
        }

        /// <summary>
        /// Maps one section element and its template field to an editor field. The saved value may
        /// arrive as the native type or as text, and each case converts it. Every field gets its
        /// visibility from CreateVisible with the rules passed in.
        /// </summary>
        private IField CreateField(FormTemplateElement element, FormTemplateField field, IEnumerable<FormTemplateRule> rules, object value)
        {
            switch (field.Type)
            {
                case FieldType.Tekst:
                    // A single-line text becomes FieldString and a multi-line text becomes
                    // FieldText; both check length against MaximumLength. A value that is not a
                    // string makes the cast throw.
                    if (!((FormTemplateStringField)field).IndicatorMultipleLine)
                    {
                        return new FieldString
                        {
                            ID = element.FieldID,
                            Name = element.Text,
                            ReadOnly = field.IndicatorReadOnly,
                            Value = (string)value ?? string.Empty,
                            Validation = new ConditionalLength(element.FieldID, ((FormTemplateStringField)field).MaximumLength, false),
                            ValidationWarning = $"Het veld voor '{element.Text}' mag maximaal {((FormTemplateStringField)field).MaximumLength} tekens bevatten.",
                            Required = field.IndicatorMandatory,
                            Relevant = field.IndicatorRelevant,
                            Visibility = CreateVisible(field.IndicatorRelevant, rules)
                        };
                    }
                    else
                    {
                        return new FieldText
                        {
                            ID = element.FieldID,
                            Name = element.Text,
                            ReadOnly = field.IndicatorReadOnly,
                            Value = (string)value ?? string.Empty,
                            Validation = new ConditionalLength(element.FieldID, ((FormTemplateStringField)field).MaximumLength, false),
                            ValidationWarning = $"Het veld voor '{element.Text}' mag maximaal {((FormTemplateStringField)field).MaximumLength} tekens bevatten.",
                            Relevant = field.IndicatorRelevant,
                            Required = field.IndicatorMandatory,
                            Visibility = CreateVisible(field.IndicatorRelevant, rules)
                        };
                    }

                case FieldType.Indicator:
                    // A text value such as "True" is parsed with bool.Parse, and text that is not
                    // a boolean throws FormatException; a null value gives false.
                    var cb = new FieldCheckbox
                    {
                        ID = element.FieldID,
                        Name = element.Text,
                        ReadOnly = field.IndicatorReadOnly,
                        Value = value is bool ? (bool)value : (value != null && bool.Parse(value.ToString())),
                        Required = field.IndicatorMandatory,
                        Relevant = field.IndicatorRelevant,
                        Visibility = CreateVisible(field.IndicatorRelevant, rules)
                    };
                    return cb;

                case FieldType.GeheelGetal:
                    // A string value is parsed with invariant culture, and null gives 0.
                    // Validation accepts Minimum through Maximum inclusive: with 1 and 10, the
                    // value 1 passes through the equals branch and 11 fails both checks of the
                    // upper bound.
                    var intField = new FieldNumber
                    {
                        ID = element.FieldID,
                        Name = element.Text,
                        ReadOnly = field.IndicatorReadOnly,
                        Value = value is int ? (int)value : (value == null ? 0 : int.Parse(value.ToString(), System.Globalization.NumberFormatInfo.InvariantInfo)),
                        Validation = new ConditionalAnd(
                            new ConditionalOr(
                                new ConditionalGreaterThanValue(element.FieldID, ((FormTemplateIntField)field).Minimum),
                                new ConditionalEqualsValue(element.FieldID, ((FormTemplateIntField)field).Minimum)),
                            new ConditionalOr(
                                new ConditionalSmallerThanValue(element.FieldID, ((FormTemplateIntField)field).Maximum),
                                new ConditionalEqualsValue(element.FieldID, ((FormTemplateIntField)field).Maximum))),
                        ValidationWarning = $"De waarde voor '{element.Text}' mag minimaal {((FormTemplateIntField)field).Minimum} en maximaal {((FormTemplateIntField)field).Maximum} zijn.",
                        Required = field.IndicatorMandatory,
                        Relevant = field.IndicatorRelevant,
                        Visibility = CreateVisible(field.IndicatorRelevant, rules)
                    };
                    return intField;

                case FieldType.DecimaalGetal:
                    // Works like the integer case with decimals, and also limits the digits after
                    // the point to the template's Precision.
                    var decField = new FieldDecimal
                    {
                        ID = element.FieldID,
                        Name = element.Text,
                        ReadOnly = field.IndicatorReadOnly,
                        Value = value is decimal ? (decimal)value : (value == null ? decimal.Zero : decimal.Parse(value.ToString(), System.Globalization.NumberFormatInfo.InvariantInfo)),
                        MaxDecimals = ((FormTemplateDecimalField)field).Precision,
                        Validation = new ConditionalAnd(
                            new ConditionalOr(
                                new ConditionalGreaterThanValue(element.FieldID, ((FormTemplateDecimalField)field).Minimum),
                                new ConditionalEqualsValue(element.FieldID, ((FormTemplateDecimalField)field).Minimum)),
                            new ConditionalOr(
                                new ConditionalSmallerThanValue(element.FieldID, ((FormTemplateDecimalField)field).Maximum),
                                new ConditionalEqualsValue(element.FieldID, ((FormTemplateDecimalField)field).Maximum))),
                        ValidationWarning = $"De waarde voor '{element.Text}' mag minimaal {((FormTemplateDecimalField)field).Minimum} en maximaal {((FormTemplateDecimalField)field).Maximum} zijn.",
                        Required = field.IndicatorMandatory,
                        Relevant = field.IndicatorRelevant,
                        Visibility = CreateVisible(field.IndicatorRelevant, rules)
                    };
                    return decField;

                case FieldType.DatumTijd:
                    // Text is parsed with invariant culture and converted to UTC, a DateTime value
                    // is used as it is, and a missing value defaults to the current time in UTC.
                    // HasTime is the opposite of the date-only flag.
                    var dtField = new FieldDateTime
                    {
                        ID = element.FieldID,
                        Name = element.Text,
                        ReadOnly = field.IndicatorReadOnly,
                        Value = value is DateTime ? (DateTime)value : (value != null ? DateTime.Parse(value.ToString(), System.Globalization.DateTimeFormatInfo.InvariantInfo).ToUniversalTime() : DateTime.Now.ToUniversalTime()),
                        HasTime = !((FormTemplateDateTimeField)field).IndicatorDate,
                        Required = field.IndicatorMandatory,
                        Relevant = field.IndicatorRelevant,
                        Visibility = CreateVisible(field.IndicatorRelevant, rules)
                    };
                    return dtField;

                case FieldType.Selectie:
                    // Turns the possible values round so the display text is the key and the
                    // identifier is the value: {"A": "Ja"} becomes ("Ja", "A").
                    var s = new FieldCombobox
                    {
                        ID = element.FieldID,
                        Name = element.Text,
                        ReadOnly = field.IndicatorReadOnly,
                        Data = ((FormTemplateSelectionField)field).PossibleValues.Select(v => new KeyValuePair<string, object>(v.Value, v.Key)).ToList(),
                        Value = value,
                        Required = field.IndicatorMandatory,
                        Relevant = field.IndicatorRelevant,
                        Visibility = CreateVisible(field.IndicatorRelevant, rules)
                    };
                    return s;

                // Images and documents share one file field and differ only in which subclass
                // supplies the accepted content types.
                case FieldType.Afbeelding:
                case FieldType.Document:
                    var f = new FieldFile
                    {
                        ID = element.FieldID,
                        Name = element.Text,
                        ReadOnly = field.IndicatorReadOnly,
                        Value = (value?.ToString() ?? ""),
                        FileTypes = field.Type == FieldType.Afbeelding ? ((FormTemplateImageField)field).ContentAccepted : ((FormTemplateDocumentField)field).ContentAccepted,
                        Required = field.IndicatorMandatory,
                        Relevant = field.IndicatorRelevant,
                        Visibility = CreateVisible(field.IndicatorRelevant, rules)
                    };
                    return f;

                case FieldType.Lijst:
                    // Each child element must have its FieldID as a key in the list's Data, or the
                    // indexer throws; children get no rules and no initial value.
                    var fl = new FieldList<Dictionary<string, object>>(new FieldObject(element.Elements.Select(e => CreateField(e, ((FormTemplateListField)field).Data[e.FieldID], null, null)).ToList()))
                    {
                        ID = element.FieldID,
                        Name = element.Text,
                        ReadOnly = field.IndicatorReadOnly,
                        Required = field.IndicatorMandatory,
                        Relevant = field.IndicatorRelevant,
                        Visibility = CreateVisible(field.IndicatorRelevant, rules)
                    };
                    return fl;

                default:
                    throw new ApplicationException("Unknown FieldType: " + field?.Type.ToString());
            }
        }

        /// <summary>
        /// Builds one editor group for each section, in section order, with the element fields in
        /// element order. Saved values are matched to elements by ID, and the first match wins.
        /// </summary>
        public ModelDescriptor ToModelDescriptor(List<FormValue> values = null)
        {
            var md = new ModelDescriptor();
            foreach (var section in Sections)
            {
                var group = new Group
                {
                    Name = section.Title
                };
                foreach (var element in section.Elements)
                {
                    // Only top-level Fields are searched, so an element whose ID is not a
                    // top-level field is skipped without an error.
                    var field = Fields.FirstOrDefault(f => f.Key == element.FieldID).Value;
                    if (field != null)
                    {
                        // Only the rules that govern this element's field are passed on, to become
                        // its visibility condition.
                        var rls = Rules.Where(r => r.RuleFieldID == element.FieldID);
                        group.AddField(CreateField(element, field, rls, values?.FirstOrDefault(v => v.ID == element.FieldID)?.Value));
                    }
                }
                md.AddGroup(group);
            }
            return md;
        }

        /// <summary>
        /// Only the identifier and this template's ServiceID are filled in the new form.
        /// </summary>
        public FormDetails CreateNewForm(string formID, BelongsTo belongsTo)
        {
            var form = new FormDetails
            {
                Identificatie = formID,
                ServiceID = ServiceID
            };
            return form;
        }

        /// <summary>
        /// Decides relevance of any field, nested ones included, against a filled-in form. Without
        /// rules the field's static IndicatorRelevant flag decides; with rules, a key that has
        /// rules must be present in AllFields, otherwise the indexer throws KeyNotFoundException.
        /// </summary>
        public bool IsRelevant(string key, ModelDescriptor newform)
        {
            var rules = Rules
                .Where(x => x.RuleFieldID == key);
            if (!rules.Any())
            {
                if (AllFields.ContainsKey(key))
                    return AllFields[key].IndicatorRelevant;
                else
                {
                    // An unknown key is not a field of this template, so it is not relevant.
                    return false;
                }
            }
            // This looks up AllFields, so nested list children that have rules are found too.
            var requiredrule = CreateVisible(
                AllFields[key].IndicatorRelevant, rules);
            // The condition is evaluated against the field values in newform, so the result
            // changes as the user fills in the fields that the rules test.
            return requiredrule.Execute(newform);
        }
    }
}
