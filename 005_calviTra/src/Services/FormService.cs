/*
 * Wraps a SOAP form service client: it fetches a form or a form template, lists the forms of a
 * case and the available templates, submits forms and their attachments, fetches one attachment
 * and withdraws a form. Each public method builds a request with an operation context from
 * CreateContext, calls the matching Client operation and checks Verwerkingsresultaat. It returns
 * the payload when IndicatieCorrectVerwerkt is set and throws KeiException otherwise. GetForm,
 * GetAvailableForms and SendForm repeat a failed call up to four attempts in total. When TracePath
 * is not blank, most calls also write the request and/or response JSON to a timestamped file
 * there. SendForm turns caller FormValue lists into Gegeven values through the recursive
 * CreateGegeven.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using _elmeVik;
using _calviTra.Objects.Form;
using _calviTra.Objects;
using _calviTra.Kei;
using _calviTra.Kei.FormulierService;
using _selraLio;
using _selraLio.Kei;
using Newtonsoft.Json;

namespace _calviTra.Services
{
    /// <summary>
    /// Service for the form endpoint, built on KeiService which supplies Client, TracePath, Logger
    /// and CreateContext; each instance targets one base URL plus the fixed endpoint path.
    /// </summary>
    public class FormService : KeiService<FormulierServiceClient, FormulierService>
    {
        #region constructor(s), static methods

        /// <summary>
        /// Appended to the caller's base URL in the constructor, so the base URL must not already
        /// end with this path.
        /// </summary>
        private const string ENDPOINT = "/v2/soap12mtom/Formulier";

        #region constructor(s), static methods

        /// <summary>
        /// Certificate name and organisation go to the base class unchanged; only the URL is
        /// extended with ENDPOINT.
        /// </summary>
        public FormService(string certName, string organisation, string rechtspraakUrl) : base(certName, organisation, rechtspraakUrl + ENDPOINT)
        {
        }

        /// <summary>
        /// Casts whatever BaseGetService returns for the id, so a non-null service of another type
        /// registered under that id raises InvalidCastException here.
        /// </summary>
        public static FormService GetService(string serviceId, string tracePath) => (FormService)BaseGetService(serviceId, tracePath);

        #endregion

        #endregion

        /// <summary>
        /// Returns the form's detail, or null when the reply has no result or the service reports
        /// it as not found; modelVersion may be replaced by a version named in an invalid-value
        /// fault before the next attempt.
        /// </summary>
        public FormulierDetail GetForm(string id, int modelVersion)
        {
            // Counts failed attempts. Every path that does not return or throw loops back, so a
            // fifth failure is never attempted: failures 1 to 3 retry, and the fourth throws.
            var retries = 0;
            while (true)
            {
                try
                {
                    // The form id serves both as the context reference and as the object
                    // identification.
                    var request = new HaalOpVerzoek
                    {
                        OperatieContext = CreateContext<VerzoekContext>(id),
                        Object = new ObjectIdentificatieEnVersie
                        {
                            Identificatie = id,
                            ModelVersie = modelVersion
                        }
                    };
                    var antwoord = Client.HaalOp(request);

                    // The file name has second resolution and File.WriteAllText overwrites, so two
                    // traces written in the same second share one file and only the later
                    // survives.
                    if (!TracePath.IsBlank())
                        File.WriteAllText(Path.Combine(TracePath, $"formulier{DateTime.Now:yyyyMMddHHmmss}.json"), request.ToJson() + "\r\n" + antwoord.ToJson());

                    // A null reply or one without a result is treated as "no form", not as an
                    // error.
                    if (antwoord?.Verwerkingsresultaat != null)
                    {
                        if (antwoord.Verwerkingsresultaat.IndicatieCorrectVerwerkt)
                            return antwoord.Formulier;

                        if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                        // This throw is inside the try, so it passes through the catch blocks
                        // below instead of leaving the method directly.
                        throw new KeiException<Antwoord>(antwoord.Verwerkingsresultaat);
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (System.ServiceModel.FaultException<Antwoord> fex)
                {
                    // An invalid-value fault may carry the expected model version in its
                    // description; that version is taken over and the loop retries with it.
                    if (fex.Detail.Verwerkingsresultaat.Meldingen.Any(x => x.Code == MeldingCode.Ongeldigewaarde))
                    {
                        string omschrijving = fex.Detail.Verwerkingsresultaat.Meldingen.First(x => x.Code == MeldingCode.Ongeldigewaarde).Omschrijving;
                        // Requires "versie" to appear after position 0. The text between "versie"
                        // and "van" is converted with ToInt and becomes modelVersion for the next
                        // request.
                        if (omschrijving.IndexOf("versie") > 0)

                            modelVersion = omschrijving.Between("versie", "van").ToInt();
                    }
                    else if (fex.Detail.Verwerkingsresultaat.Meldingen.Any(x => x.Code == MeldingCode.Nietgevonden))
                    {
                        // A not-found fault ends the loop at once with null and uses up no retry.
                        return null;
                    }

                    // Any other fault, including an invalid value without a version, counts as a
                    // failed attempt.
                    retries++;
                    if (retries > 3)
                    {
                        if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                        // On the fourth fault the original fault is wrapped together with its
                        // detail.
                        throw new KeiException<Antwoord>(fex, fex.Detail);
                    }
                    else
                    {
                        Console.Write($"FormService Retry {retries}");
                    }
                }
                catch (Exception ex)
                {
                    // Non-fault exceptions also retry silently; only the fourth one is logged and
                    // rethrown unchanged.
                    retries++;
                    if (retries > 3)
                    {
                        if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                        Logger.Error(ex, "FormService.GetForm failed with an exception");

                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Asynchronous listing of a case's forms, with one attempt, no retry and no trace file;
        /// the context reference is empty rather than the case id.
        /// </summary>
        public async Task<RaadpleegFormulier[]> GetAvailableFormsAsync(string caseIndentification)
        {
            try
            {
                var antwoord = await Client.RaadpleegAsync(new RaadpleegVerzoek
                {
                    OperatieContext = CreateContext<VerzoekContext>(""),
                    BehoortBij = new ObjectIdentificatieEnType
                    {
                        Identificatie = caseIndentification,
                        Type = SoortObject.Zaak
                    }
                });

                // No result gives null here, whereas the synchronous GetAvailableForms returns an
                // empty array in that case.
                if (antwoord?.Verwerkingsresultaat != null)
                {
                    if (antwoord.Verwerkingsresultaat.IndicatieCorrectVerwerkt)
                    {
                        return antwoord.Formulieren;
                    }

                    if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                    // This is thrown inside the try, so it is also handled by the catch blocks
                    // below.
                    throw new KeiException<Antwoord>(antwoord.Verwerkingsresultaat);
                }

                return null;
            }
            catch (System.ServiceModel.FaultException<Antwoord> ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                throw new KeiException<Antwoord>(ex, ex.Detail);
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                Logger.Error(ex, "FormService.GetGetAvailableFormsAcync failed with an exception");

                throw;
            }
        }

        /// <summary>
        /// Lists the forms attached to a case, with up to four attempts. A missing case gives an
        /// empty array instead of an error, and the case id is passed as the context reference.
        /// </summary>
        public RaadpleegFormulier[] GetAvailableForms(string caseIndentification)
        {
            var retries = 0;
            while (true)
            {
                try
                {
                    var verzoek = new RaadpleegVerzoek
                    {
                        OperatieContext = CreateContext<VerzoekContext>(caseIndentification),
                        BehoortBij = new ObjectIdentificatieEnType
                        {
                            Identificatie = caseIndentification,
                            Type = SoortObject.Zaak
                        }
                    };
                    var antwoord = Client.Raadpleeg(verzoek);

                    if (!TracePath.IsBlank())
                        File.WriteAllText(Path.Combine(TracePath, $"formulieren{DateTime.Now:yyyyMMddHHmmss}.json"), verzoek.ToJson() + "\r\n" + antwoord.ToJson());

                    if (antwoord?.Verwerkingsresultaat != null)
                    {
                        if (antwoord.Verwerkingsresultaat.IndicatieCorrectVerwerkt)
                        {
                            return antwoord.Formulieren;
                        }
                        else
                        {
                            if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                            throw new KeiException<Antwoord>(antwoord.Verwerkingsresultaat);
                        }
                    }

                    // A reply without a result yields an empty array, so callers can enumerate the
                    // result without a null check on this path.
                    return Array.Empty<RaadpleegFormulier>();
                }
                catch (System.ServiceModel.FaultException<Antwoord> ex)
                {
                    // Matches the description text case-insensitively rather than a message code;
                    // any message starting with this text counts as an unknown case and returns an
                    // empty array without retrying.
                    if (ex.Detail.Verwerkingsresultaat.Meldingen.Any(x => x.Omschrijving.StartsWith("Zaak niet gevonden", StringComparison.OrdinalIgnoreCase)))
                    {
                        return Array.Empty<RaadpleegFormulier>();
                    }
                    else
                    {
                        // Other faults count as failed attempts; the fourth is wrapped with its
                        // detail and thrown.
                        retries++;
                        if (retries > 3)
                        {
                            if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                            throw new KeiException<Antwoord>(ex, ex.Detail);
                        }
                        else
                        {
                            Console.Write("retry " + retries);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Non-fault failures, including the KeiException thrown above for an incorrect
                    // result, retry as well; the fourth is logged and rethrown.
                    retries++;
                    if (retries > 3)
                    {
                        if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                        Logger.Error(ex, "FormService.GetAvaibleForms failed with an exception");

                        throw;
                    }

                    Console.Write("retry " + retries);
                }
            }
        }


        /// <summary>
        /// Fetches a template specification for an id and model version. The out json receives the
        /// whole successful reply serialised, or an empty string when the reply has no result.
        /// There is no retry.
        /// </summary>
        public FormulierSjabloonSpecificatie GetFormTemplate(string templateId, int modelVersion, out string json)
        {
            try
            {
                var verzoek = new StandaardHaalOpVerzoek
                {
                    OperatieContext = CreateContext<VerzoekContext>(""),
                    Object = new ObjectIdentificatieEnVersie
                    {
                        Identificatie = templateId,
                        ModelVersie = modelVersion
                    }
                };

                // HaalOpSjabloon is called with the standard request type carrying only
                // identification, version and an empty context reference.
                var antwoord = Client.HaalOpSjabloon(verzoek);

                if (!TracePath.IsBlank())
                    File.WriteAllText(Path.Combine(TracePath, $"sjabloon{DateTime.Now:yyyyMMddHHmmss}.json"), verzoek.ToJson() + "\r\n" + antwoord.ToJson());

                if (antwoord?.Verwerkingsresultaat != null)
                {
                    if (antwoord.Verwerkingsresultaat.IndicatieCorrectVerwerkt)
                    {
                        // json is the serialised full reply, not only the template, so callers get
                        // the result block along with it.
                        json = antwoord.ToJson();

                        return antwoord.FormulierSjabloon;
                    }
                    else
                    {
                        if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                        throw new KeiException<Antwoord>(antwoord.Verwerkingsresultaat);
                    }
                }
                else
                {
                    json = "";
                    return null;
                }
            }
            catch (System.ServiceModel.FaultException<Antwoord> ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                throw new KeiException<Antwoord>(ex, ex.Detail);
            }
            catch (Exception ex)
            {
                // No debugger break on this path, unlike the other methods; the error is logged
                // through the overload with a leading boolean and rethrown.
                Logger.Error(false, ex, "FormService.GetFormTemplate failed with an exception");

                throw;
            }
        }

        public Vraag GetElementInfo(string templateIdentifier, string fieldIdentifier)
        {
            if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
            return null;
        }

        /// <summary>
        /// Lists all template identifications the service offers. The request holds only an
        /// operation context, and there is no retry.
        /// </summary>
        public FormulierSjabloonIdentificatie[] GetAvailableTemplates()
        {
            try
            {
                var antwoord = Client.ZoekSjablonen(new Verzoek { OperatieContext = CreateContext<VerzoekContext>("") });

                // Only the reply is traced, because the request carries nothing besides the
                // context.
                if (!TracePath.IsBlank())
                    File.WriteAllText(Path.Combine(TracePath, $"sjablonen{DateTime.Now:yyyyMMddHHmmss}.json"), antwoord.ToJson());

                if (antwoord?.Verwerkingsresultaat != null)
                {
                    if (antwoord.Verwerkingsresultaat.IndicatieCorrectVerwerkt)
                    {
                        return antwoord.Sjablonen;
                    }
                    else
                    {
                        if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                        throw new KeiException<Antwoord>(antwoord.Verwerkingsresultaat);
                    }
                }


                // A reply without a result yields null, not an empty array.
                return null;
            }
            catch (System.ServiceModel.FaultException<Antwoord> ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                throw new KeiException<Antwoord>(ex, ex.Detail);
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                Logger.Error(ex, "FormService.GetAvailableTemplates failed with an exception");

                throw;
            }
        }

        /// <summary>
        /// Submits form values for the object given by belongsTo and returns the new form
        /// identification. Validation faults, or a fourth fault, come back as a "fout:" string
        /// instead of an exception. The out jSon is the request JSON of the last attempt.
        /// </summary>
        public string SendForm(BelongsTo belongsTo, ObjectIdentifier formTemplate, string identification, string sequenceNumber, bool concept, List<FormValue> values, string externalReference, out string jSon, string attachmentPassword = null)
        {
            // Assigned before the loop so the out parameter is set even when an exception escapes.
            jSon = "";
            int retries = 0;
            while (true)
            {
                try
                {
                    // The values are rebuilt on every attempt. CreateGegeven swallows its own
                    // conversion errors, so a bad value yields a Gegeven without a Waarde rather
                    // than failing here.
                    Gegeven[] velden = values.Select(v => CreateGegeven(v.ID, v.Type, v.Value, v.Content)).ToArray();

                    // The object type is mapped by enum name, case-insensitively. A name with no
                    // SoortObject member makes Enum.Parse throw, which the general catch below
                    // counts as a retry.
                    var request = new DienInVerzoek
                    {
                        BehoortBij = new ObjectIdentificatieEnType
                        {
                            Type = (SoortObject)Enum.Parse(typeof(SoortObject), belongsTo.ObjectType.ToString(), true),
                            Identificatie = belongsTo.ID
                        },
                        FormulierSjabloon = formTemplate.IdentifierCode,
                        Formulier = identification,
                        ModelVersie = formTemplate.ModelVersion,
                        Volgnummer = sequenceNumber,
                        IndicatieConcept = concept,
                        OperatieContext = CreateContext<VerzoekContext>(externalReference),
                        Waarden = velden
                    };

                    // Captured before the call so the caller still has the submitted JSON when the
                    // service rejects it.
                    jSon = request.ToJson();

                    if (!TracePath.IsBlank())
                        File.WriteAllText(Path.Combine(TracePath, $"SendForm_Req{DateTime.Now:yyyyMMddHHmmss}.json"), request.ToJson());

                    // The request trace is written before this call and the reply trace after it,
                    // so a failed call still leaves the request on disk.
                    var antwoord = Client.DienIn(request);

                    if (!TracePath.IsBlank())
                        File.WriteAllText(Path.Combine(TracePath, $"SendForm_answer{DateTime.Now:yyyyMMddHHmmss}.json"), antwoord.ToJson());

                    if (antwoord?.Verwerkingsresultaat != null)
                    {
                        if (antwoord.Verwerkingsresultaat.IndicatieCorrectVerwerkt)
                            return antwoord.Identificatie;
                        else
                        {
                            if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                            throw new KeiException<Antwoord>(antwoord.Verwerkingsresultaat);
                        }
                    }

                    // Without a result block, a blank identification is reported with the same
                    // "fout:" prefix used for faults below.
                    return antwoord.Identificatie.IsBlank() ? "fout: Niet correct verzonden" : antwoord.Identificatie;
                }
                catch (System.ServiceModel.FaultException<Antwoord> fex)
                {
                    // Unlike GetForm, a fault here uses up an attempt before anything else is
                    // checked; faults that are neither invalid-value nor the fourth loop back
                    // silently.
                    retries++;
                    if (retries > 3 || fex.Detail.Verwerkingsresultaat.Meldingen.Any(x => x.Code == MeldingCode.Ongeldigewaarde))
                    {
                        if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                        // Encodes every message as query-style pairs. For two messages where the
                        // second is a ValidatieMelding, the result is "fout:
                        // errors=2&desc_0=A&desc_1=B&field_1=X&sub_1=Y", with field and sub
                        // present only for validation messages.
                        return $"fout: errors={fex.Detail.Verwerkingsresultaat.Meldingen.Count()}&" + string.Join("&", fex.Detail.Verwerkingsresultaat.Meldingen.Select((m, i) =>
                                $"desc_{i}=" + m.Omschrijving + (!(m is ValidatieMelding v) ? "" : $"&field_{i}=" + v.Gegeven + $"&sub_{i}=" + v.Onderdeel)));
                    }
                }
                catch (Exception ex)
                {
                    // Non-fault failures retry; the fourth is logged and rethrown unchanged.
                    retries++;
                    if (retries > 3)
                    {
                        if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                        Logger.Error(ex, "FormService.SendForm failed with an exception");

                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Uploads each attachment in its own request against the form id and model version. The
        /// first failure is thrown and stops the loop, so later attachments are not sent.
        /// </summary>
        public void SendAttachments(string formId, int modelVersion, List<KeiAttachment> attachments, string attachmentPassword = null)
        {
            foreach (var attachment in attachments)
            {
                try
                {
                    var bijlage = new _calviTra.Kei.FormulierService.Bijlage();
                    // The content type is chosen from the file extension, lower-cased. ".2wk" is
                    // sent as PDF like ".pdf"; other extensions leave ContentType at whatever the
                    // new Bijlage holds.
                    switch (Path.GetExtension(attachment.FileName).ToLower())
                    {
                        case ".2wk":
                        case ".pdf":
                            bijlage.ContentType = SoortMimeType.applicationpdf;
                            break;
                        case ".gif":
                            bijlage.ContentType = SoortMimeType.imagegif;
                            break;
                        case ".jpg":
                            bijlage.ContentType = SoortMimeType.imagejpeg;
                            break;
                        case ".png":
                            bijlage.ContentType = SoortMimeType.imagepng;
                            break;
                    }
                    bijlage.Inhoud = attachment.File;

                    // FieldId and RowNr tie the file to a field and, for list fields, to a row,
                    // matching the 1-based Regelnummer that CreateGegeven assigns.
                    var antwoord = Client.DienInBijlage(new DienInBijlageVerzoek
                    {
                        Bijlage = bijlage,
                        Formulier = formId,
                        ModelVersie = modelVersion,
                        Gegeven = attachment.FieldId,
                        Regelnummer = attachment.RowNr,
                        OperatieContext = CreateContext<VerzoekContext>("")
                    });

                    if (!TracePath.IsBlank())
                        File.WriteAllText(Path.Combine(TracePath, $"attachment{DateTime.Now:yyyyMMddHHmmss}.json"), antwoord.ToJson());

                    // A null reply or one without a result counts as success.
                    if (antwoord?.Verwerkingsresultaat != null)
                    {
                        if (!antwoord.Verwerkingsresultaat.IndicatieCorrectVerwerkt)
                        {
                            if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                            throw new KeiException<Antwoord>(antwoord.Verwerkingsresultaat);
                        }
                    }
                }
                catch (System.ServiceModel.FaultException<Antwoord> fex)
                {
                    // Technical-error faults skip the debugger break, but every fault is still
                    // wrapped and thrown.
                    if (!fex.Detail.Verwerkingsresultaat.Meldingen.Any(x => x.Code == MeldingCode.Technischefout))
                    {
                        if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                    }

                    throw new KeiException<Antwoord>(fex, fex.Detail);
                }
                catch (Exception ex)
                {
                    if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                    Logger.Error(ex, "FormService.SendAttachment failed with an exception");

                    throw;
                }
            }
        }

        /// <summary>
        /// Fetches one attachment by form, model version, field and row. On success the reply's
        /// Volgnummer is exposed as FormVersion and the MIME enum is exposed as its name string.
        /// </summary>
        public WusAttachment RequestAttachment(string formulierIdentificatie, int modelVersie, string GegevenIdentificatie, int regelnr)
        {
            try
            {
                var verzoek = new HaalOpBijlageVerzoek
                {
                    Formulier = formulierIdentificatie,
                    ModelVersie = modelVersie,
                    Gegeven = GegevenIdentificatie,
                    Regelnummer = regelnr,
                    OperatieContext = CreateContext<VerzoekContext>("")
                };
                var antwoord = Client.HaalOpBijlage(verzoek);

                // Success requires both a result block and the correct flag; anything else falls
                // through to the throw below.
                if (antwoord?.Verwerkingsresultaat != null && antwoord.Verwerkingsresultaat.IndicatieCorrectVerwerkt)
                {
                    return new WusAttachment
                    {
                        Content = antwoord.Bijlage.Inhoud,
                        ContextType = antwoord.Bijlage.ContentType.ToString(),
                        FormVersion = antwoord.Volgnummer,
                        ElementIdentificatie = GegevenIdentificatie,
                    };
                }

                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                throw new KeiException<Antwoord>(antwoord.Verwerkingsresultaat);
            }
            catch (System.ServiceModel.FaultException<Antwoord> fex)
            {
                // Faults are wrapped without a debugger break or logging.
                throw new KeiException<Antwoord>(fex, fex.Detail);
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                Logger.Error(ex, "FormService.RequestAttachment failed with an exception");

                throw;
            }
        }

        /// <summary>
        /// Withdraws a submitted form identified by id and sequence number; a reply without a
        /// result is treated as success.
        /// </summary>
        public void CancelForm(string formId, string sequenceNumber)
        {
            try
            {
                var antwoord = Client.TrekIn(new TrekInVerzoek
                {
                    Formulier = formId,
                    Volgnummer = sequenceNumber,
                    OperatieContext = CreateContext<VerzoekContext>("")
                });

                if (antwoord?.Verwerkingsresultaat != null)
                {
                    if (!antwoord.Verwerkingsresultaat.IndicatieCorrectVerwerkt)
                    {
                        if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                        throw new KeiException<Antwoord>(antwoord.Verwerkingsresultaat);
                    }
                }
            }
            catch (System.ServiceModel.FaultException<Antwoord> fex)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                throw new KeiException<Antwoord>(fex, fex.Detail);
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                Logger.Error(ex, "FormService.CancelForm failed with an exception");

                throw;
            }
        }

        /// <summary>
        /// Converts one caller value to a Gegeven according to its FieldType, calling itself for
        /// each row of a list field. Any conversion error is logged and swallowed, and the Gegeven
        /// is returned with only the Waarde assigned before the failure.
        /// </summary>
        private Gegeven CreateGegeven(string identificatie, FieldType type, object value, object content)
        {
            // The identification is set outside the try, so even a failed conversion returns a
            // Gegeven that names its field.
            Gegeven gegeven = new Gegeven { Identificatie = identificatie };

            try
            {
                switch (type)
                {
                    case FieldType.Tekst:
                        gegeven.Waarde = new Tekst { Waarde = value as string };
                        break;
                    case FieldType.Indicator:
                        // Accepts a bool, or an int where only 1 means true; any other boxed type
                        // throws InvalidCastException, which the catch below swallows.
                        gegeven.Waarde = new Indicator { Indicatie = value is bool ? (bool)value : (int)value == 1 };
                        break;
                    case FieldType.GeheelGetal:
                        // Null becomes 0. The unboxing cast requires the value to be a boxed int
                        // exactly, so a long or a string throws.
                        gegeven.Waarde = new GeheelGetal { Getal = (int)(value ?? 0) };
                        break;
                    case FieldType.DecimaalGetal:
                        gegeven.Waarde = new DecimaalGetal { Getal = Convert.ToDecimal(value) };
                        break;
                    case FieldType.DatumTijd:
                        // Strings must match "MM/dd/yyyy HH:mm:ss" exactly under en-US rules, with
                        // two-digit month and day and a 24-hour clock; other layouts throw and
                        // leave Waarde unset.
                        gegeven.Waarde = new DatumTijd { Datum = value is DateTime ? (DateTime)value : DateTime.ParseExact(value.ToString(), "MM/dd/yyyy HH:mm:ss", new System.Globalization.CultureInfo("en-US")) };
                        break;
                    case FieldType.Selectie:
                        // Selection values are sent as plain text using their ToString form.
                        gegeven.Waarde = new Tekst { Waarde = value.ToString() };
                        break;
                    // Image fields get no Waarde at all.
                    case FieldType.Afbeelding:
                        break;
                    case FieldType.Document:
                        // For documents, value holds the file name, used as the description, and
                        // content holds the bytes; without content, only the description is sent.
                        gegeven.Waarde = new BinaireWaarde { Beschrijving = value as string };
                        if (content != null)
                        {
                            var waarde = (BinaireWaarde)gegeven.Waarde;
                            var bijlage = new _calviTra.Kei.FormulierService.Bijlage { Inhoud = (byte[])content };
                            // The MIME type comes from the extension of value. Anything not gif,
                            // jpg or png, including no extension, is sent as PDF.
                            switch (Path.GetExtension(value as string).ToLower())
                            {
                                case ".gif":
                                    bijlage.ContentType = SoortMimeType.imagegif;
                                    break;
                                case ".jpg":
                                    bijlage.ContentType = SoortMimeType.imagejpeg;
                                    break;
                                case ".png":
                                    bijlage.ContentType = SoortMimeType.imagepng;
                                    break;
                                default:
                                    bijlage.ContentType = SoortMimeType.applicationpdf;
                                    break;
                            }
                            waarde.Bijlage = bijlage;
                        }
                        break;
                    case FieldType.Lijst:
                        // Starts with an empty row array, so an unexpected value still yields a
                        // valid, empty list after the warning below.
                        gegeven.Waarde = new _calviTra.Kei.FormulierService.Lijst { Regels = new LijstRegel[0] };
                        if (value is List<List<FormValue>> lists)
                        {
                            ((_calviTra.Kei.FormulierService.Lijst)gegeven.Waarde).Regels = lists.Select((List<FormValue> v, int i) => new LijstRegel { Regelnummer = (i + 1), Gegevens = v.Select(lv => CreateGegeven(lv.ID, lv.Type, lv.Value, lv.Content)).ToArray() }).ToArray();
                        }
                        else Logger.Warn($"Unexpected value for list field {identificatie}: {value}");
                        // Rows are numbered from 1, and each row's fields are converted by this
                        // same method. For two rows the Regelnummer values are 1 and 2.
                        break;
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();

                Logger.Error(ex, "formService.CreateGegeven");
                // The message is also written to the console before the partly filled Gegeven is
                // returned.
                Console.WriteLine(ex.Message);

                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
            }


            return gegeven;
        }
    }
}
