/*
 * Writes attachment and form files to disk and records them in the database. ProcessAttachment
 * decides whether an open command needs SaveDocument. SaveDocument decodes a base64 attachment
 * into a unique file, links it to a gebestand row, a tkattachment row or a dossier, and finally
 * updates wusbijlagen. CreateFormPdf regenerates a form document whose stored path no longer
 * exists, and LinkDecisionFile attaches a decision file either to a message or to the action
 * behind the decision. Paths are stored with the archief root swapped for the [&archief] token,
 * which ReplaceVariables expands against Instance.SystemDictionary before the File.Exists checks.
 */
using _elmeVik;
using _zalviTorGeneral;
using _calviTra;
using _selraLio;
using _selraLio.Eval;
using _dalsaVio;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace _ixsaZo.EvalModules
{
    public partial class KeiFunctions : EvalBaseClass
    {
        private void CreateFormPdf(string filePath, Dictionary<string, object> missingFile)
        {
            // Nothing is regenerated when the stored path, after [&archief]-style variables are
            // expanded, still points to an existing file.
            if (!File.Exists(missingFile.GetAs<string>("bestandsnaam").ReplaceVariables(Instance.SystemDictionary, false, false)))
            {
                sqlBase.RetrieveScalar<string>("select sjabloon from wusSjabloon where sjabloonid = " + missingFile.GetAs<int>("behoordbij.sjabloonid,sjabloomid", 0), null, "", true);
                int actieid = missingFile.GetAs<int>("actieid,behoortbijactieid");
                int intaak = missingFile.GetAs<int>("intaak", 0);
                // The name is built as dossier kenmerk, action id, report topic and a yyMMdd date,
                // joined by underscores, with no extension added here.
                string bestandsnaam = missingFile.GetAs<string>("dossier.kenmerk")
                                    + "_" + actieid
                                    + "_" + GetReportTopic(intaak)
                                    + "_" + missingFile.GetAs<DateTime>("periodevanaf,peildatum,datumwijziging").ToString("yyMMdd");
                bestandsnaam = Path.Combine(filePath, bestandsnaam);
                // Looks up the form id by its identificatie, falling back to 0 when no row
                // matches, so that CollectReportData can gather the values to render.
                int formulierid = sqlBase.RetrieveScalar<int>("select formulierid from wusformulier where identificatie = " + missingFile.GetAs<string>("behoordbijIdentificatie").Quote(), 0, "", true);
                List<Dictionary<string, object>> missingRenderData = documentGenerator.CollectReportData(formulierid, missingFile.GetAs<int>("behoordbij.sjabloonid", 0), true);
                // Maps each collected item's identificatie to its waarde. ToDictionary throws if
                // two items share an identificatie.
                Dictionary<string, object> dataMap = missingRenderData.ToDictionary(
            k => k.GetAs<string>("identificatie"),
            v => v.GetAs<object>("waarde")
        );
                // Adds the kanton* and dossier.* entries of the command, matched
                // case-insensitively, so the template can use them alongside the form values.
                dataMap.AddRange(missingFile.Where(x => x.Key.StartsWith("kanton", StringComparison.OrdinalIgnoreCase)).ToDictionary(k => k.Key, v => v.Value), "");
                dataMap.AddRange(missingFile.Where(x => x.Key.StartsWith("dossier.", StringComparison.OrdinalIgnoreCase)).ToDictionary(k => k.Key, v => v.Value), "");
                // The generator returns the path it actually wrote, and that path replaces the
                // composed name before it is stored.
                bestandsnaam = documentGenerator.GenerateWUSFormulier(missingFile.GetAs<int>("behoordbij.sjabloonid", 0), missingFile.GetAs<string>("behoordbijIdentificatie"), dataMap, "username=" + Instance.UserName, bestandsnaam);

                bestandsnaam = bestandsnaam.Replace(Instance.SystemDictionary.GetAs<string>("archief"), "[&archief]");
                sqlBase.ExecuteQuery($"update gebestand set bestandsnaam = {bestandsnaam.Quote()} where gebestandid = {missingFile.GetAs<int>("gebestandid")}", "", true);
            }
        }

        private void ProcessAttachment(string filePath, Dictionary<string, object> openCommand, List<Dictionary<string, object>> openWusCommands)
        {
            string pad = openCommand.GetAs<string>("bestandsnaam", "");
            int geBestandId = openCommand.GetAs<int>("gebestandid", 0);
            // Counts open commands that share this positive gebestandid. For example, if two
            // commands both carry gebestandid 7, the count is 2, so each is reset to 0 and
            // SaveDocument inserts its own gebestand row rather than both overwriting row 7. Ids
            // of 0 are never counted.
            if (openWusCommands.Count(x => x.GetAs<int>("gebestandid", 0) == geBestandId && geBestandId > 0) > 1)
            {
                openCommand.Set("gebestandid", 0);
                SaveDocument(filePath, openCommand);
            }
            else if (pad.IsBlank() || !(File.Exists(pad.ReplaceVariables(Instance.SystemDictionary, false, false))))
                SaveDocument(filePath, openCommand);
        }

        private void SaveDocument(string filePath, Dictionary<string, object> attachment)
        {
            string filename;
            // A value beginning with "->" is a path that was already written. The method writes
            // this form itself into wusbijlagen, so the file is reused and not decoded again.
            if (attachment.GetAs<string>("bijlage", "").StartsWith("->"))
            {
                filename = attachment.GetAs<string>("bijlage").Replace("->", "").Trim();
            }
            else
            {
                // The description becomes the base file name after MakeSafeFileName. Any extension
                // it contains is cut off here and added back at the end.
                filename = Path.Combine(filePath, documentGenerator.MakeSafeFileName(attachment.GetAs<string>("beschrijving")));
                string ext = Path.GetExtension(filename);
                if (!string.IsNullOrEmpty(ext)) {
                    if (!ext.StartsWith("."))
                        ext = "." + ext;
                    filename = filename.Replace(ext,"");
                }
                // Without an extension, the type comes from contexttype: imagegif gives .gif,
                // imagepng gives .png, imagejpeg gives .jpg, and anything else gives .pdf. For
                // example, description "foto" with contexttype imagepng and bijlageid 42 becomes
                // foto_42.png.
                if (string.IsNullOrEmpty(ext)
                    || (!attachment.GetAs<string>("contexttype", "").EndsWith(ext)
                    && attachment.GetAs<string>("contexttype", "").EndsWith("jpeg", StringComparison.OrdinalIgnoreCase)
                    && !ext.Equals("jpg", StringComparison.OrdinalIgnoreCase)))
                {
                    ext = attachment.GetAs<string>("contexttype") switch
                    {
                        "imagegif" => ".gif",
                        "imagepng" => ".png",
                        "imagejpeg" => ".jpg",
                        _ => ".pdf",
                    };
                }
                // Appends bijlageid, or rnd.Next() when the key is absent, so that attachments
                // with the same description get different names.
                filename += $"_{attachment.GetAs<int>("bijlageid", rnd.Next())}";
                filename += ext;
                try
                {
                    byte[] data = Convert.FromBase64String(attachment.GetAs<string>("bijlage", ""));
                    int n = 0;
                    string name = filename;
                    // Adds a counter before the extension until the name is free. For example,
                    // foto_42.png becomes foto_42_1.png, then foto_42_2.png.
                    while (File.Exists(filename))
                    {
                        filename = name.Replace(ext,$"_{++n}{ext}");
                    }
                    File.WriteAllBytes(filename, data);
                    filename = filename.Replace(Instance.SystemDictionary.GetAs<string>("archief"), "[&archief]");
                    // Stores the path with the "-> " prefix that the check at the top recognises
                    // on a later call.
                    sqlBase.ExecuteQuery($"update wusbijlagen set bijlage = {("-> " + filename).Quote()} where bijlageid = {attachment.GetAs<int>("bijlageid", 0)}", "", true);
                }
                catch (FormatException)
                {
                    // After a FormatException, only a warning is logged. The linking steps below
                    // still run with the composed filename.
                    Logger.Warn($"bijlage {attachment.GetAs<string>("beschrijving")} is geen geldige base64 string");
                }
            }
            int actieId = attachment.GetAs<int>("actieid,behoortbijactieid", 0);
            int berichtId = attachment.GetAs<int>("berichtid", 0);
            bool isBericht = attachment.GetAs<bool>("isbericht", false);
            // Stays 1125 for every branch except the message branch, which sets 633. It is written
            // to wusbijlagen at the end.
            int tabelid = 1125;
            // The branches are tried in this order: an existing gebestand row is updated, or a new
            // row is inserted for an action, a message or a dossier. Only the first matching
            // branch runs.
            if (attachment.TryGetAs("gebestandid", out int gebestandId) && gebestandId > 0)
            {
                sqlBase.ExecuteQuery($"update gebestand set bestandsnaam = {filename.Quote()} where gebestandid = {gebestandId}",
                                        "", true);
            }
            else if (actieId > 0)
            {
                gebestandId = sqlBase.RetrieveScalar<int>(string.Format("insert into gebestand ( bestandsnaam, toelichting, tabelid, keyid, soortid) output inserted.gebestandid " +
                                        "values ( {0}, {1}, 586, {2}, 0 )",
                                        filename.Quote(), attachment.GetAs<string>("beschrijving").Quote(), actieId), 0, "", true);
                // The new id is written back into the attachment so the final wusbijlagen update
                // can link it.
                attachment.Set("gebestandid", gebestandId);
            }
            else if (isBericht && berichtId > 0)
            {
                int attachmentid = sqlBase.GetPrimaryKey("tkattachment");
                int volgnummer = attachment.GetAs<int>("volgnummer", 0);

                sqlBase.ExecuteQuery("insert into tkattachment ( attachmentid, berichtid, volgnummer, attachment, naam, contenttype, id, encoding ) values " +
                                string.Format(" ({0}, {1}, {2} , {3}, {4}, 'file',0, '' )",
                                attachmentid, berichtId, volgnummer, filename.Quote(),
                                attachment.GetAs<string>("beschrijving").Quote()),
                                "", true);
                // The tkattachment id is stored under gebestandid so the final update links it the
                // same way as a gebestand id.
                attachment.Set("gebestandid", attachmentid);
                tabelid = 633;
            }
            else if (attachment.TryGetAs("dossierid", out int dossierId) && dossierId > 0)
            {
                gebestandId = sqlBase.RetrieveScalar<int>(string.Format("insert into gebestand ( bestandsnaam, toelichting, tabelid, keyid, soortid) output inserted.gebestandid " +
                                            " values ( {0}, {1}, 100, {2}, 0 )", filename.Quote(), attachment.GetAs<string>("beschrijving").Quote(), dossierId), 0, "", true);
                attachment.Set("gebestandid", gebestandId);
            }
            // If no branch matched and no gebestandid was present, attachmentid is written as 0.
            sqlBase.ExecuteQuery(string.Format("update wusbijlagen set tabelid = {0}, attachmentid = {1} where bijlageid = {2} ",
                                                tabelid, attachment.GetAs<int>("gebestandid", 0), attachment.GetAs<int>("bijlageid", 0)), "", true);
        }

        private void LinkDecisionFile(Dictionary<string, object> openCommand)
        {
            sqlBase.RetrieveDataRow("select * from wusbeslissing where beschikking = " + openCommand.GetAs<int>("beschikkingid", 0).ToString(), out _, 40, "", true);

            // With a berichtid, the decision file becomes a message attachment plus a gebestand
            // row under the dossier. Without one, only a gebestand row under the decision's action
            // is made.
            if (openCommand.ContainsKey("berichtid"))
            {
                int attachmentId = sqlBase.GetPrimaryKey("tkattachment");
                object file = openCommand.GetAs<object>("filename");
                // Binary content is written to archief\toezicht\yyyyMM\ using a safe name made
                // from the subject and decision date. The directory is created first so the write
                // does not fail on a new month.
                if (file is byte[] binaryData)
                {
                    string archiefPath = Instance.SystemDictionary.GetAs<string>("archief");
                    string pad = Path.Combine(archiefPath, "toezicht",
                                                openCommand.GetAs<DateTime>("beslissingsdatum,datumwijziging").ToString("yyyyMM"),
                                                documentGenerator.MakeSafeFileName($"{openCommand.GetAs<string>("onderwerp")}_{openCommand.GetAs<DateTime>("beslissingsdatum"):yyyyMMdd}")
                                                );
                    Directory.CreateDirectory(Path.GetDirectoryName(pad));
                    File.WriteAllBytes(pad, binaryData);
                    // The attachment name keeps only the file name, while the filename key
                    // receives the full path with the [&archief] token for the rows below.
                    file = Path.GetFileName(pad);
                    pad = pad.Replace(Instance.SystemDictionary.GetAs<string>("archief"), "[&archief]");
                    openCommand.Set("filename", pad);
                }
                else if (file is string fileString)
                {
                    // Keeps the part after the last backslash. For example, C:\x\y.pdf becomes
                    // y.pdf, and a string with no backslash is kept whole because the index -1 is
                    // clamped to 0.
                    file = fileString.Substring(Math.Max(0, fileString.LastIndexOf('\\'))).TrimStart(new char[] { '\\' });
                }
                openCommand.Extend2Works();
                // The [&berichtid], [&filename.quote] and [&identificatie.quote] tokens are filled
                // from openCommand by the ReplaceVariables call below.
                string attachmentCommand = "insert into tkattachment ( attachmentid, berichtid, volgnummer, contenttype, naam, encoding, attachment, identificatie ) " +
                                            $"values ( {attachmentId}, [&berichtid], 1, 'file', {file.Quote()}, '', [&filename.quote], [&identificatie.quote]) ";
                // Subject is prefixed before the gebestand insert, which uses it as the
                // toelichting.
                openCommand.Set("subject", "beslissing " + openCommand.GetAs<string>("subject"));
                sqlBase.ExecuteQuery(ExtensionMethodsString.ReplaceVariables(attachmentCommand, openCommand, false, true), "", true);
                // The attachmentId variable is reused to hold the new gebestand id, which is then
                // linked to the beschikking.
                attachmentId = sqlBase.RetrieveScalar<int>(string.Format("insert into gebestand ( bestandsnaam, toelichting, tabelid, keyid, soortid) " +
                                                                        "output inserted.gebestandid " +
                                                                        "values ( {0}, {1}, 100, {2}, 0 )",
                                                                        openCommand.GetAs<string>("filename").Quote(),
                                                                        openCommand.GetAs<string>("subject").Quote(),
                                                                        openCommand.GetAs<int>("dossierid", 0)), 0, "", true);
                sqlBase.ExecuteQuery(string.Format("update wusbeschikking set bestandid = {0} where beschikkingid = {1}", attachmentId, openCommand.GetAs<int>("beschikkingid", 0)), "", true);
            }
            else
            {
                Console.Write("'");
                // Finds the action of the form linked to this decision through wusbehoortbij rows
                // of type 3. It yields 0 when no row matches.
                var actieId  = sqlBase.RetrieveScalar<int>("select f.actieid from wusbeslissing b inner join wusbehoortbij bb on b.beslissingid = bb.beslissingid " +
                                                               "inner join wusformulier f on bb.identificatie = f.identificatie and bb.type = 3 " +
                                                               "where beschikking = " + openCommand.GetAs<int>("beschikkingid", 0).ToString(), 0, "", true);
                // The inhoud value is stored as the bestandsnaam and keyed on the action id found
                // above.
                var newDocID = sqlBase.RetrieveScalar<int>($"insert into gebestand ( bestandsnaam, toelichting, tabelid, keyid, soortid) " +
                                                            $"output inserted.gebestandid " +
                                                            $"values ( {openCommand.GetAs<string>("inhoud").Quote()}, null, 586, {actieId}, 0 )", 0, "", true);
                sqlBase.ExecuteQuery($"update wusbeschikking set bestandid = {newDocID} where beschikkingid = {openCommand.GetAs<int>("beschikkingid", 0)}", "", true);
            }
        }
    }
}
