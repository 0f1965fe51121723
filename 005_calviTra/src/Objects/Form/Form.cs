/*
 * Turns form-service results into KeiObject dictionaries and flattens form templates into element
 * trees. Form.GetForms asks the form service for the forms available for a case and converts each
 * one through FromService. FormDetails is built from either a consulted form (RaadpleegFormulier),
 * read by FromExamineService, or a form detail (FormulierDetail), read by the FromService
 * override. That override takes the base conversion without "bijlagen" and then fills that key by
 * requesting every binary field of every list row as an attachment. FormTemplateSection and
 * FormTemplateElement copy a template's sections and questions into plain objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _calviTra.Kei.FormulierService;
using _calviTra.Services;
using Newtonsoft.Json;
using _selraLio;

namespace _calviTra.Objects.Form
{
    public class Form : KeiServiceObject<Form, RaadpleegFormulier>
    {
        public static List<Form> GetForms(string @case, string tracePath, string serviceId = "")
        {
            // Each available form is cast through the generic base type and then to Form, and is
            // converted with the same serviceId that was used to fetch the list.
            return FormService.GetService(serviceId, tracePath).GetAvailableForms(@case).Select(x => ((Form)(KeiServiceObject<Form, RaadpleegFormulier>)x).FromService(serviceId)).ToList();
        }
    }

    public class FormDetails : KeiServiceDictionary<FormulierDetail>
    {
        /// <summary>
        /// Set only by the RaadpleegFormulier constructor; while it stays null, FromExamineService
        /// returns null.
        /// </summary>
        private readonly RaadpleegFormulier examineForm = null;

        public FormDetails() { }

        public FormDetails(FormulierDetail formulierDetail)
        {
            Original = formulierDetail;
        }

        public FormDetails(RaadpleegFormulier raadpleegFormulier)
        {
            examineForm = raadpleegFormulier;
        }

        /// <summary>
        /// Builds a new KeiObject from the consulted form. Form data is stored under its own keys
        /// and template data under keys prefixed with "sjabloon", so a template key "titel" becomes
        /// "sjabloontitel" and cannot collide with a data key of the same name.
        /// </summary>
        public KeiObject FromExamineService(string entity, string identification, int pkioId, string ignore = "")
        {
            if (examineForm != null)
            {
                // Data to dictionary
                keiObject = new KeiObject();
                keiObject.Identificatie = identification;
                keiObject.PkioId = pkioId;
                keiObject.Entity = entity;
                keiObject.Data = ToDictionary(examineForm.Data, entity, ignore);

                var templateValues = ToDictionary(examineForm.Sjabloon, entity, ignore);
                keiObject.Data.AddRange(templateValues.ToDictionary(x => "sjabloon" + x.Key, v => v.Value), "");

                // A non-empty identification overwrites any "identificatie" value that came from
                // the form data; an empty one leaves that value as it is.
                if (!string.IsNullOrEmpty(identification))
                {
                    keiObject.Data.Set("identificatie", identification);
                }

                // The allowed processing values are joined with commas, so two values "a" and "b"
                // are stored as "a,b".
                keiObject.Data.Add("toegestaneverwerking", string.Join(",", examineForm.ToegestaneVerwerking));

                // The comparison ignores case, so "Zaak" and "ZAAK" also match; pkioid is stored
                // in the data only for case entities.
                if (entity.ToLower() == "zaak")
                {
                    keiObject.Data.Set("pkioid", pkioId);
                }

                // The whole source form is serialized to JSON and quoted under "original", so the
                // unflattened form stays available next to the flattened keys.
                keiObject.Data.Set("original", Json.ToJson(examineForm, false, false, false, false).Quote());
                return keiObject;
            }
            return null;
        }

        public override KeiObject FromService(string entity, int pkioId, string identification, string tracePath, string serviceId = "", string ignore = "")
        {
            if (Original != null)
            {
                // The base conversion is told to skip "bijlagen" because that key is rebuilt below
                // from the attachment service.
                var result = base.FromService(entity, pkioId, identification, tracePath, serviceId, "bijlagen");

                // Takes the last entry of the comma-separated model versions, so "1,2,3" gives 3.
                // A missing key throws KeyNotFoundException, and a non-numeric last entry throws
                // FormatException.
                int behoortBijXsVersion = int.Parse(((Dictionary<string, object>)result.Data["behoortbij"])["mogelijkemodelversies"].ToString().Split(",").Last());

                var bijlagenList = new List<Dictionary<string, object>>();

                // Walks each list value, each of its rows and each field in a row; only binary
                // fields produce an attachment entry.
                foreach (var form in this.Original.Waarden)
                {
                    if (form.Waarde is Lijst)
                    {
                        var data = (Lijst)form.Waarde;
                        foreach (var regel in data.Regels)
                        {
                            foreach (var gegeven in regel.Gegevens)
                            {
                                if (gegeven.Waarde is BinaireWaarde)
                                {
                                    try
                                    {
                                        // The attachment is looked up by form identification,
                                        // model version, field identification and row number, with
                                        // one service call for each binary field.
                                        var attachment = FormService.GetService(serviceId, tracePath).RequestAttachment(result.Identificatie, behoortBijXsVersion, gegeven.Identificatie, regel.Regelnummer);

                                        var bijlageObject = new Dictionary<string, object>
                                        {
                                            { "volgnummer", regel.Regelnummer },
                                            { "identificatie", gegeven.Identificatie },
                                            { "contexttype", attachment.ContextType },
                                            { "beschrijving", ((BinaireWaarde)gegeven.Waarde).Beschrijving },
                                            { "bijlage", Convert.ToBase64String(attachment.Content) }
                                        };
                                        // On success the content is stored as a Base64 string
                                        // together with the row number, the field identification,
                                        // the context type and the description.
                                        bijlagenList.Add(bijlageObject);
                                    }
                                    catch (KeiException)
                                    {
                                        // When the service throws a KeiException, an entry is
                                        // still added with a null context type and a null content,
                                        // so the list keeps one entry for each binary field. Other
                                        // exceptions propagate to the caller.
                                        var bijlageObject = new Dictionary<string, object>
                                        {
                                            { "volgnummer", regel.Regelnummer },
                                            { "identificatie", gegeven.Identificatie },
                                            { "contexttype", null},
                                            { "beschrijving", ((BinaireWaarde)gegeven.Waarde).Beschrijving },
                                            { "bijlage", null }
                                        };
                                        bijlagenList.Add(bijlageObject);
                                    }

                                }
                            }
                        }
                    }
                }

                // Set replaces whatever the base conversion put under "bijlagen"; when no binary
                // fields exist, the key holds an empty list.
                result.Data.Set("bijlagen", bijlagenList);
                return result;
            }
            return null;
        }

        /// <summary>
        /// Iterated lazily through yield, so Original is read only when the caller enumerates the
        /// result.
        /// </summary>
        [Obsolete()]
        public IEnumerable<WusAttachment> GetAttachments(string serviceId = "")
        {
            var result = this.Original.Waarden.Where(x => x.GetType() == typeof(Lijst));
            foreach (Gegeven listdata in result)
            {
                yield return new WusAttachment();
            }
        }
    }
    #region Help classes
    /// <summary>
    /// Copies a template section recursively. Questions are added directly. Only the cells of a
    /// table that hold a question are flattened into this section's list, and the cell layout is
    /// dropped. A list becomes one element whose children are its elements. Any other element type
    /// is skipped.
    /// </summary>
    public class FormTemplateSection
    {
        public string Title { get; set; }
        public List<FormTemplateElement> Elements { get; set; } = new List<FormTemplateElement>();
        public List<FormTemplateSection> Sections { get; set; } = new List<FormTemplateSection>();

        public FormTemplateSection(Sectie section)
        {
            Title = section.Titel;
            if (section.Elementen != null)
            {
                foreach (Element element in section.Elementen)
                {
                    if (element is Vraag)
                    {
                        Elements.Add(new FormTemplateElement((Vraag)element));
                    }
                    else if (element is Tabel)
                    {
                        foreach (var child in ((Tabel)element).Cellen.Select(c => c.Element))
                        {
                            if (child is Vraag)
                            {
                                Elements.Add(new FormTemplateElement((Vraag)child));
                            }
                        }
                    }
                    else if (element is Lijst2)
                    {
                        Elements.Add(new FormTemplateElement
                        {
                            FieldID = ((Lijst2)element).GegevenIdentificatie,
                            Text = ((Lijst2)element).Tekst,
                            Elements = ((Lijst2)element).Elementen.Select(e => new FormTemplateElement((Vraag)e)).ToList()
                        });
                    }
                }
            }
            // When there are no subsections, Sections keeps its initial empty list rather than
            // becoming null.
            if (section.Secties != null)
            {
                Sections = section.Secties.Select(s => new FormTemplateSection(s)).ToList();
            }
        }
    }

    /// <summary>
    /// Holds one question's field id, text, explanation and unit affixes. The parameterless
    /// constructor serves the list case, which fills in FieldID, Text and Elements itself.
    /// </summary>
    public class FormTemplateElement
    {
        public string FieldID { get; set; }
        public string Text { get; set; }
        public string Comment { get; set; }
        public string UnitPrefix { get; set; }
        public string UnitPostfix { get; set; }
        public List<FormTemplateElement> Elements { get; set; } = new List<FormTemplateElement>();

        public FormTemplateElement() { }

        public FormTemplateElement(Vraag element)
        {
            FieldID = element.GegevenIdentificatie;
            Text = element.Tekst;
            Comment = element.Toelichting;
            UnitPostfix = element.EenheidAchtervoegsel;
            UnitPrefix = element.EenheidVoorvoegsel;
        }
    }

    /// <summary>
    /// A plain data holder for a rule that compares up to two fields against a value; nothing in
    /// this file fills it.
    /// </summary>
    public class FormTemplateRule
    {
        public string RuleFieldID { get; set; }
        public string TestFieldID1 { get; set; }
        public string TestFieldID2 { get; set; }
        public object TestValue { get; set; }
        public string TestComparison { get; set; }
    }
    #endregion
}
