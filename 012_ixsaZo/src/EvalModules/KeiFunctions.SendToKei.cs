/*
 * Connects to the Kei form, message and notification services and sends data through them.
 * SendRequestToKei maps screen data onto a form template, sends the form and returns the response
 * id or an error text. KeiCertificateTest checks a system certificate in three steps: local
 * installation, supervision access, then notifications. It stores the outcome code and text on the
 * certificate row. SendMessage posts a message with optional attachments. ConnectService is the
 * shared entry point: it sets the shared tracePath and isConnected fields, which later template
 * and service calls rely on.
 */
using _calviTra;
using _calviTra.Kei.BerichtService;
using _calviTra.Services;
using _calviTra.Utilities;
using _elmeVik;
using System;
using System.Collections.Generic;
using System.IO;
using _calviTra.Objects;
using _calviTra.Objects.Form;
using System.Data;
using _selraLio.Enums;
using _selraLio.Kei;
using System.Linq;
using _selraLio;
using System.Windows.Forms;
using DevExpress.XtraRichEdit;
using _selraLio.Eval;

namespace _ixsaZo.EvalModules
{
   public partial class KeiFunctions : EvalBaseClass
   {
      /// <summary>
      /// Errors are returned, not thrown: any failure yields a string starting with "fout:", just
      /// like the missing-certificate case. On success the service response id is returned, and
      /// screenData receives the request text and missing-field list for the caller.
      /// </summary>
      private string SendRequestToKei( int requestId, int pkioId, bool is2Show, string caseIdentification, string templateIdentification, int templateVersion, string formIdentification,
                                          string formVersion, Dictionary<string, object> screenData, int progressId )
      {
         string request;
         String result;
         try
         {
            KeiSettings usedSettings;
            FormTemplate template;
            List<FormValue> wusElements;
            List<FormValue> customElements;
            string missingFields;
            FormService service;
            String errorMessage;
            string responseId;

            // An empty or "0" form id means no existing form, so the version is cleared too and
            // SendForm later receives a null id with version "1".
            if (string.IsNullOrEmpty(formIdentification) || formIdentification == "0")
            {
               formIdentification = null;
               formVersion = null;
            }

            // Version 0 picks the highest versiemodel of this template that has the fixed form
            // status and a start date that is empty or already past.
            if (templateVersion == 0)
               templateVersion = sqlBase.RetrieveScalar<int>($"Select max( versiemodel) from wussjabloon where formstatusid = 40 and (begindatum is null or begindatum < Getdate()) and sjabloonidentificatie = {templateIdentification.Quote()}");
            // This must run before GetTemplate and GetService, because it sets the tracePath field
            // both of them use.
            usedSettings = ConnectService(pkioId, is2Show, "acceptatie");
            if (usedSettings ==  null)
            {
               errorMessage = "fout: Geen geldig systeemcertificaat gevonden voor toezicht.";
               return errorMessage;
            }

            template = FormTemplate.GetTemplate(templateIdentification, templateVersion, tracePath, out request, "");

            // The free-text mapping runs only when the instance is inside zalvitor and the
            // database is not the 2Show one.
            if (Instance.Within2work == 1 && Instance.DbIs2Show != 1)
            {
               // Resolves the template row for the exact version chosen above, so free-text labels
               // are matched only against fields of that version.
               int sjabloonId = sqlBase.RetrieveScalar<int>($"select sjabloonid from wussjabloon where sjabloonidentificatie = {templateIdentification.Quote()} and versieModel = {templateVersion}");
               // Maps each field identificatie to its referentie, leaving out container-like field
               // types. The referentie text is what free-text labels are prefix-matched against
               // below.
               Dictionary<string, object> template2work = sqlBase.RetrieveData($"select * from wusgegeven where sjabloonid = {sjabloonId} and tiepe not in ('Sectie', 'Bestanden', 'Bijlagen', 'Lijst')", "").ToDictionary(x => x.GetAs<string>("identificatie"), v => v.GetAs<object>("referentie"));
               List<KeiRsm> rsms = sqlBase.RetrieveObjects<KeiRsm>("select * from wusrsm where isnull(inveld, '') > ''");
               // Each group holds every response mapping for one screen field. Only the first
               // group whose field exists in screenData is processed, because of the break at the
               // end of that branch.
               foreach (var rsmFields in rsms.GroupBy(x => x.InField))
               {
                  if (screenData.ContainsKey( rsmFields.Key))
                  {
                     string[] strings = screenData.GetAs<string>( rsmFields.Key).Split("\r\n");

                     foreach (var line in strings)
                     {
                        // For a line like "respons: ok", the text after the 8-character prefix is
                        // trimmed to "ok". The first mapping whose Value starts with it wins. It
                        // is applied only if the mapping is not tied to a template or is tied to
                        // this one, and it replaces the whole field with "AutoRSM: " plus the full
                        // value.
                        if ( line.StartsWith( "respons:", StringComparison.OrdinalIgnoreCase))
                        {
                           var rsm = rsmFields.FirstOrDefault( x => x.Value.StartsWith( line.Substring( 8).Trim(), StringComparison.OrdinalIgnoreCase));
                           if ( rsm != null && ( rsm.SjabloonIdentification.IsBlank() || rsm.SjabloonIdentification.Equals( templateIdentification, StringComparison.OrdinalIgnoreCase)))
                              screenData.Set( rsmFields.Key, "AutoRSM: " + rsm.Value);
                        }
                        else if ( ! line.StartsWith( "AutoRsm:", StringComparison.OrdinalIgnoreCase) && line.Contains( ":"))
                        {
                           var parts = line.Split( ':');
                           if ( template2work.Count( x => x.Value.ToString().StartsWith( parts[ 0].Trim(), StringComparison.OrdinalIgnoreCase)) == 1)
                           {
                              var kvData = template2work.FirstOrDefault( x => x.Value.ToString().StartsWith( parts[ 0].Trim(), StringComparison.OrdinalIgnoreCase));
                              // The value is set only when the matched key is non-null and not
                              // blank; the null-conditional result falls back to false.
                              if ( ! kvData.Key?.ToString().IsBlank() ?? false)
                                 screenData.Set( kvData.Key, parts[ 1].Trim());
                           }
                        }
                     }
                     break;
                  }
               }
            }

            wusElements = new List<FormValue>();
            customElements = new List<FormValue>();

            missingFields = String.Empty;
            Console.WriteLine(".");
            foreach (var wusElement in template.Fields)
            {
               // Editable fields present in screenData are sent. Missing mandatory fields are
               // collected only when they and their parents are mandatory and relevant, and when
               // no table-style "key_" entries exist for them. Present read-only fields land in
               // customElements.
               if (screenData.ContainsKey(wusElement.Key ?? "") && !wusElement.Value.IndicatorReadOnly)
               {
                  if (wusElement.Value.Type == FieldType.Tabel)
                  {
                     var values = new List<List<FormValue>>();
                     // For a table, the field's own screen value is the row count. Rows are read
                     // 1-based: with a count of 2, keys "item_#1", "item_#2" hold the values, and
                     // optional "item_@1" and "item_@2" hold a second value.
                     int count = screenData.GetAs<int>(wusElement.Key ?? "");
                     for (int i = 0; i < count; i++)
                     {
                        var value = new List<FormValue>();
                        foreach (var item in ((FormTemplateListField)wusElement.Value).Data)
                        {
                           if (screenData.ContainsKey($"{item.Key}_@{i + 1}"))
                              value.Add(new FormValue(item.Key, item.Value.Type, screenData.GetAs<object>($"{item.Key}_#{i + 1}"), screenData.GetAs<object>($"{item.Key}_@{i + 1}")));
                           else
                              value.Add(new FormValue(item.Key, item.Value.Type, screenData.GetAs<object>($"{item.Key}_#{i + 1}")));
                        }
                        values.Add(value);
                     }
                     wusElements.Add(new FormValue(wusElement.Key, wusElement.Value.Type, values));

                  }
                  else
                  {
                     // A null screen value is sent as an empty string rather than omitted.
                     wusElements.Add(new FormValue(wusElement.Key, wusElement.Value.Type, screenData.GetAs<object>(wusElement.Key ?? "") ?? string.Empty));
                  }

               }
               else if (wusElement.Value.IndicatorMandatory
                     && wusElement.Value.IndicatorRelevant
                     && !screenData.Keys.Any(s => s.StartsWith($"{wusElement.Key}_"))
                     && wusElement.Value.parentMandatory && wusElement.Value.parentRelevant)
               {
                  missingFields += (String.IsNullOrEmpty(missingFields) ? "" : ", ") + wusElement.Key;
                  Console.WriteLine($"\t\t\toeps missing {wusElement.Key}");
               }
               else if (screenData.ContainsKey(wusElement.Key ?? ""))
               {
                  customElements.Add(new FormValue(wusElement.Key, wusElement.Value.Type, screenData.GetAs<object>(wusElement.Key ?? "") ?? string.Empty));
               }

            }

            Console.Write('.');
            Instance.InformProgress?.Invoke(progressId, ProgressBarType.Message, 99, "bezig met verzenden");
            service = FormService.GetService(usedSettings.ServiceId, tracePath);
            // The form is always attached to a Zaak with the case id. The request id doubles as
            // the reference, and the raw request JSON comes back through the out parameter.
            responseId = service.SendForm(
                      new BelongsTo { ID = caseIdentification, ObjectType = _calviTra.Objects.ObjectType.Zaak }
                      , new ObjectIdentifier(templateIdentification, templateVersion)
                      , formIdentification
                      , formVersion ?? "1"
                      , false
                      , wusElements
                      , requestId.ToString()
                      , out request
                    );
            if (!usedSettings.LogFolder.IsBlank() && Directory.Exists(usedSettings.LogFolder))
            {
               // A response id starting with "TZ:" counts as success and names the log file, so
               // "TZ:123" becomes "Request_TZ123.Json". Any other id is logged under the request
               // id and a minute timestamp.
               if (responseId.StartsWith("TZ:"))
               {
                  File.WriteAllText( Path.Combine( usedSettings.LogFolder, $"Request_{responseId.Replace(":", "")}.Json"), request);
               }
               else
               {
                  File.WriteAllText( Path.Combine( usedSettings.LogFolder, $"Request_err_{requestId}_{DateTime.Now:yyyyMMddHHmm}.Json"), request);
               }
            }

            screenData.Set( "request", request);
            screenData.Set( "request.quote", request.Quote());
            // The missing-field list is stored quoted, or as the literal text null when nothing
            // was missing.
            screenData.Set( "missingfields", !String.IsNullOrEmpty(missingFields) ? missingFields.Quote(): "null");
            result = responseId;
         }
         catch (Exception ex)
         {
            Logger.Error(ex, "SendRequestToKei");
            result = $"fout: {ex.Message}";
         }
         return result;
      }

      /// <summary>
      /// Only the first row returned for the organization is used. No rows resets isConnected and
      /// returns null, which callers must check. The client is registered only while isConnected is
      /// false, so later calls reuse the registration.
      /// </summary>
      private KeiSettings ConnectService(int organizationId, bool wusTestEnvironment, string keiEnvironment)
      {

         DataTable settings = GetPkios(organizationId, 11);
         if (settings.Rows.Count == 0)
         {
            isConnected = false;
            return null;
         }
         DataRow settingsRow = settings.Rows[0];


         KeiSettings usedSettings = KeiUtility.GetKeiSettings(settingsRow, wusTestEnvironment, keiEnvironment);
         // Variables in the log folder are resolved, and the folder is created if absent, before
         // any service call writes trace output there.
         tracePath = usedSettings.LogFolder.ReplaceVariables(Instance.SystemDictionary);
         if (!tracePath.IsBlank() && !Directory.Exists(tracePath))
            Directory.CreateDirectory(tracePath);

         if (!isConnected)
         {
            KeiService.RegisterClient(usedSettings, wusTestEnvironment);
            isConnected = true;
         }
         return usedSettings;
      }

      /// <summary>
      /// Outcome codes set below: 1 installed, 4 installation error, 22 no supervision access, 10
      /// access granted, 11 notifications also working, 30/31 notification-step exceptions. The
      /// final code and text are written to the certificate row.
      /// </summary>
      [EvalMethod("KeiCertificateTest")]
      public String KeiCertificateTest(int progressId, string environment, string arguments)
      {
         var parameters = arguments.ToValueDictionary();
         int id = parameters.GetAs<int>("id");
         var is2Show = this.Instance.DbIs2Show == 1;
         string tryTestResult = "Geinstalleerd op deze computer";
         string warning = "";

         int tryTestState = 1;
         // The environment parameter is read only when the database is the 2Show one; otherwise it
         // stays 0 and the single-result access check is used.
         int testEnvironment = is2Show ? parameters.GetAs<int>("Environment", 70) : 0;
         bool defaultTestEnvironment = parameters.GetAs<bool>("testomgeving", Instance.Within2work == 1);
         String defaultEnvironment = parameters.GetAs<String>("omgeving", "Acceptatie");

         DataRow settings = sqlBase.RetrieveDataRow( $@"select c.systeemcertificaatid, c.werkt, c.nummer, c.administratieid, c.toezicht, c.naam, tznotificatiesvanaf, logfolder 
from ilsysteemcertificaat c where systeemcertificaatid={id}", out _);
         if (settings == null)
            return $"Geen systeemcertificaat #{id} gekozen/bekend in zalvitor";

         // -------------------------------------------------------  pkio stuff ----------
         PKIoCertificate cert = null;
         var certificateName = settings.GetAs<String>("naam");
         var certificateNumber = settings.GetAs<String>("nummer");
         // An unreachable log folder does not stop the test; it only prefixes a warning to the
         // returned text.
         if (!string.IsNullOrEmpty(settings.GetAs<string>("logfolder","")))
         {
            if (!System.IO.Directory.Exists(settings.GetAs<string>("logfolder","")))
            {
               warning = $"error: Opgegeven folder {settings.GetAs<string>("logfolder","")} is niet bereikbaar. ";
            }
         }

         List<String> result = null;
         try
         {
            // On the 2Show database, fixed name and number values replace the ones stored on the
            // certificate row.
            if (is2Show)
            {
               certificateName = "zalviTor Software B.V.";
               certificateNumber = "12345678";
            }

            cert = new PKIoCertificate(certificateName, certificateNumber);
            result = cert.Validate();
         }
         catch (Exception ex)
         {
            Logger.Error(ex, $"aanroep functie KeiCertificatieTest({arguments})");
            tryTestState = 4;
            tryTestResult = $"error: {ex.Message}";
         }

         // A non-empty validation list marks the certificate as not installed and lists its
         // messages. After an exception the list is still null, so the null-conditional check
         // leaves the exception text in place.
         if (result?.Count > 0)
         {
            tryTestState = 4;
            tryTestResult = $"error: Niet geinstalleerd op deze computer, {String.Join(", ", result.ToArray())}";
         }

         // -------------------------------------------------------  toezicht ----------
         if (settings.GetAs<int>("toezicht", 0) == 1 && tryTestState == 1)
         {
            var usedSettings = KeiUtility.GetKeiSettings(settings, is2Show, "Acceptatie");
            tracePath = usedSettings.LogFolder.ReplaceVariables(Instance.SystemDictionary);
            if (!tracePath.IsBlank() && !Directory.Exists(tracePath))
            {
               Directory.CreateDirectory(tracePath);
            }

            this.Instance.InformProgress?.Invoke(progressId, ProgressBarType.Message, 50, "Certificaat test");
            CertificateService certificateService = new CertificateService(usedSettings.Url, usedSettings.LogFolder);
            List<String> testResults = certificateService.TestCertificate(cert.X509Certificate, usedSettings.Kvk);
            if (testEnvironment > 0)
            {
               // With a test environment selected, access is read from the second result line, and
               // fewer than two lines counts as no access. A value of 60 labels the message as the
               // test environment; any other value labels it as acceptance.
               if (testResults.Count < 2 || !testResults[1].StartsWith("toegang", StringComparison.InvariantCultureIgnoreCase))
               {
                  tryTestResult = $"GEEN toegang tot {(testEnvironment == 60 ? "Testomgeving" : "Acceptatieomgeving")} Toezicht\r\n{String.Join("\r\n", testResults.ToArray())}";
                  tryTestState = 22;
               }
               else
               {
                  tryTestResult = $"WEL Toegang tot {(testEnvironment == 60 ? "Testomgeving" : "Acceptatieomgeving")} Toezicht";
                  tryTestState = 10;
               }
            }
            else
            {
               // Without a test environment, only the first result line decides access.
               if (!testResults[0].StartsWith("toegang", StringComparison.InvariantCultureIgnoreCase))
               {
                  tryTestState = 22;
                  tryTestResult = $"Geen toegang, \r\n{String.Join("\r\n", testResults.ToArray())}";
               }
               else
               {

                  tryTestState = 10;
                  tryTestResult = "WEL toegang";
               }
            }
         }

         // -------------------------------------------------------  productie ----------
         if (tryTestState == 10)
         {
            var usedSettings = KeiUtility.GetKeiSettings(settings, defaultTestEnvironment, defaultEnvironment);

            tracePath = usedSettings.LogFolder.ReplaceVariables(Instance.SystemDictionary);
            if ( ! tracePath.IsBlank() && ! Directory.Exists(tracePath))
               Directory.CreateDirectory(tracePath);

            try
            {
               // Registers directly, ignoring the isConnected flag used by ConnectService, so the
               // test always uses these settings.
               KeiService.RegisterClient(usedSettings, defaultTestEnvironment);
               NotificationService notifications = _calviTra.Services.NotificationService.GetService(usedSettings.ServiceId, tracePath);
               // A false notification test leaves the state at 10.
               if (notifications.TestNotifications())
                  tryTestState = 11;
            }
            catch (KeiException<_calviTra.Kei.BerichtService.Antwoord> details)
            {
               tryTestResult = String.Join(",", details.Meldingen.Select(x => x.Identificatie + " " + x.Code + " : " + x.Omschrijving));
               tryTestState = 30;
            }
            catch (Exception details)
            {
               tryTestResult = details.Message;
               tryTestState = 31;
            }
         }

         // The result text is cut to 245 characters before quoting so it fits the stored message
         // column.
         sqlBase.ExecuteQuery( String.Format( @"update ilsysteemcertificaat set controle=getdate()
                                                ,werkt={0}
                                                ,melding = {1}
                                      where systeemcertificaatid={2}"
                                         , tryTestState, tryTestResult.Left(245).Quote(), id), "", true);
         return warning + tryTestResult;
      }

      /*
      *---------------------------------------------------------------------
      * Verstuur with zalvitor
      *---------------------------------------------------------------------
      */
      public string SendMessage(int pkioId, bool is2Show, string from, string subject, string contents, int belongsto, string belongsToIdentifier, string responseTo, out string jSon,
                                   bool optionUrgent = false, bool optionConfidential = false, Dictionary<String, object> attachments = null, string attachmentPassword = null)
      {
         // jSon is set first so the out parameter has a value even when an exception occurs before
         // the service call.
         jSon = string.Empty;
         try
         {
            var usedSettings = ConnectService(pkioId, is2Show, "acceptatie");
            var message = new BerichtDetail { Auteur = from, Onderwerp = subject, Inhoud = contents, IndicatieSpoed = optionUrgent, IndicatieVertrouwelijk = optionConfidential };
            // Codes 1001, 1 and 3 attach the message to a form. 1004, 0 and any other value attach
            // it to a case.
            string belongsToTypeName = belongsto switch
            {
               1001 => "Formulier",
               1004 => "Zaak",
               0 => "Zaak",
               1 => "Formulier",
               3 => "Formulier",
               _ => "Zaak"
            };
            string result;
            try
            {
               var service = MessageService.GetService(usedSettings.ServiceId, tracePath);

               // The type name must parse as a SoortObject member; otherwise a "fout:" text is
               // returned and nothing is sent.
               if (Enum.TryParse(belongsToTypeName, out SoortObject belongsToType))
               {
                  ObjectIdentificatieEnType belongsToIdentifierType = new ObjectIdentificatieEnType { Identificatie = belongsToIdentifier, Type = belongsToType };
                  // Each attachment key serves as both its description and the file name that
                  // decides its MIME type. Each value is expected to be a byte array, and a null
                  // attachment dictionary sends none.
                  var mesagesAttachments = (attachments ?? new Dictionary<String, object>()).Select(x => new BerichtBijlage { Beschrijving = x.Key, Bijlage = new _calviTra.Kei.BerichtService.Bijlage { ContentType = DetermineContext(x.Key), Inhoud = (byte[])x.Value } }).ToArray();
                  result = service.SendMessage(from, subject, contents, belongsToIdentifierType, responseTo, optionUrgent, optionConfidential, mesagesAttachments, out jSon);
                  if (!string.IsNullOrEmpty(usedSettings.LogFolder) && Directory.Exists(usedSettings.LogFolder))
                     File.WriteAllText(Path.Combine(usedSettings.LogFolder, $"msgReq_{message.Identificatie}.json"), jSon);
               }
               else
               {
                  result = $"fout: Ongeldig behoortbij type";
               }
            }
            catch (KeiException details)
            {
               // Kei errors include both the main and extra message, separated by a semicolon.
               // Other exceptions reach the outer handler and return "fout:" without a space.
               result = $"fout: KEI {details.Message};{details.ExtraMessage}";
            }
            return result;
         }
         catch (Exception ex)
         {
            return $"fout:{ex.Message}";
         }
      }

      private _calviTra.Kei.BerichtService.SoortMimeType DetermineContext(string key)
      {
         // The extension is lowercased, so "report.PDF" maps to applicationpdf. Unknown or missing
         // extensions fall back to octet-stream.
         var extension = Path.GetExtension(key).ToLower();
         return extension switch
         {
            ".pdf" => SoortMimeType.applicationpdf,
            ".png" => SoortMimeType.imagepng,
            ".jpg" or ".jpeg" => SoortMimeType.imagejpeg,
            ".gif" => SoortMimeType.imagegif,
            _ => SoortMimeType.applicationoctetstream
         };
      }

      private string DetermineExtension(String contentType)
      {
         // This is the reverse of DetermineContext, comparing lowercased enum names. Both .jpg and
         // .jpeg map to imagejpeg, so the way back always yields ".jpeg", and unknown types yield
         // an empty extension.
         return contentType.ToLower() switch
         {
            "applicationpdf" => ".pdf",
            "imagegif" => ".gif",
            "imagejpeg" => ".jpeg",
            "imagepng" => ".png",
            _ => String.Empty
         };
      }
   }
}
