/*
 * Fetches missing form attachments from a form service and combines the notification steps for an
 * evaluation engine. RetrieveMissingAttachments loads one certificate or a company's certificates.
 * For each one it queries attachment rows that have no content, requests each attachment, writes
 * the results with CreateOrUpdateWusObject and records totals on a report row.
 * GetAndProcessKeiNotifications can first generate a case, then calls GetKeiNotifications,
 * SendKeiAttachments and, outside test mode, ProcessNotifications in that order. Both methods
 * share the sqlBase connection, the tracePath field and Instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

using _elmeVik;
using _calviTra;
using _selraLio;
using _selraLio.Enums;
using _selraLio.Eval;
using _selraLio.Kei;
using _calviTra.Objects;
using _calviTra.Services;
using _calviTra.Utilities;

using DevExpress.XtraEditors;

namespace _ixsaZo.EvalModules
{
	public partial class KeiFunctions : EvalBaseClass
	{
		[EvalMethod("HaalOntbrekendebijlages")]
		public string RetrieveMissingAttachments(int taskId, string server, string openArgs)
		{
			// Arguments are read through GetAs, which takes the given default when a key is
			// absent.
			Dictionary<string, object> args = openArgs.ToValueDictionary(false, true);
			StringBuilder verzondenBericht = new StringBuilder();
			// A server argument that does not match the database owner only logs and breaks into
			// an attached debugger. Execution then continues against the current database.
			if (!sqlBase.Owner.EndsWith(server, StringComparison.OrdinalIgnoreCase))
			{
				Logger.Info("wrong sqlbase link for this request");
				Console.WriteLine("wrong sqlbase link for this request");
				if (Debugger.IsAttached) Debugger.Break();
			}
			// testomgeving defaults to whether Instance.Within2work equals 1.
			bool testEnvironment = args.GetAs("testomgeving", Instance.Within2work == 1);
			string environment = args.GetAs("omgeving", "Acceptatie");
			int attachmentsRetrieved = 0;
			int attachmentsFailed = 0;

			int bedrijfId = args.GetAs("bedrijfid", 0);
			int certificateId = args.GetAs("systeemcertificaat", 0);
			// The default -1 means no report was passed, so newReport is true and a report row is
			// inserted later.
			int reportid = args.GetAs("rapportId,reportid", -1);
			bool newReport = reportid == -1;
			string result = string.Empty;
			List<Dictionary<string, object>> results = new List<Dictionary<string, object>>();
			DataTable certificates;
			// A positive systeemcertificaat selects that single certificate. Otherwise GetPkios is
			// called with bedrijfId and 11.
			if (certificateId > 0)
			{
				certificates = GetPkiosByID(certificateId);
			}
			else
			{
				certificates = GetPkios(bedrijfId, 11);
			}

			// With no certificate rows the method returns this warning before any query or service
			// call.
			if (certificates == null || certificates.Rows.Count == 0)
			{
				Logger.Warn("Geen werkend PKIo certificaat gevonden");
				return "Geen werkend PKIo certificaat gevonden";
			}

			foreach (DataRow cert in certificates.Rows)
			{
				string status = "0";
				int retrieved = 0;
				int failed = 0;
				StringBuilder messageLog = new StringBuilder();

				var settings = KeiUtility.GetKeiSettings(cert, testEnvironment, environment);
				// tracePath is a shared field. It is resolved from the certificate's log folder,
				// created when non-blank, and passed to FormService.GetService below.
				tracePath = settings.LogFolder.ReplaceVariables(Instance.SystemDictionary);
				if (!tracePath.IsBlank() && !Directory.Exists(tracePath))
					Directory.CreateDirectory(tracePath);

				Instance.SystemDictionary.Set("keilogging", settings.LogFolder);
				Instance.InformProgress?.Invoke(taskId, ProgressBarType.Work, 1, settings.Kvk);

				Console.Write(" >");
				// Selects attachment rows with a null bijlage for forms with statusid 1 or 2 whose
				// report's l4 equals this certificate's SystemCertificateId.
				List<Dictionary<string, object>> missingAttachments = sqlBase.RetrieveData(@"select f.formulierid, f.identificatie as formulieridentificatie, f.sjabloonversie, b.identificatie as sublineidentificatie, b.volgnummer as regelnummer, b.beschrijving, bijlageid  from wusformulier f inner join wusbijlagen b on f.formulierid = b.formulierid inner join geverslag v on v.verslagid = f.verslagid  where statusid in (1,2) and b.bijlage is null and v.l4 = " + settings.SystemCertificateId.ToString());
				if (missingAttachments.Count > 0)
				{
					Logger.Trace("connect Toezicht");
					// The client is registered only when this certificate has something to fetch.
					KeiService.RegisterClient(settings, testEnvironment);
					// The report is inserted once. After the first certificate with missing
					// attachments sets reportid, later certificates reuse it. OUTPUT returns the
					// new verslagid, and the open arguments are stored in t5.
					if (reportid == -1)
					{
						reportid = sqlBase.RetrieveScalar<int>("INSERT INTO geverslag (procedureid, dossierid, betreft, start, l1, l2,t3, door,l4, l5, l9, t5) OUTPUT Inserted.verslagid " +
							$" VALUES(201, 0, {("Bijlages " + settings.WusEnvironmentName).Quote()},getdate(),{settings.BedrijfId},0,{Environment.MachineName.Quote()}, {Instance.UserId},{settings.SystemCertificateId},{settings.WusEnvironment}, 0, {openArgs.Quote()})", out result);

						Console.WriteLine("  Verslag: " + reportid.ToString());

						Logger.Trace("Verslag: " + reportid.ToString() + " missing bijlages " + missingAttachments.Count.ToString());
					}

					Instance.SetProgress?.Invoke(taskId, ProgressBarType.Main, missingAttachments.Count, "bijlages ophalen", true);

					// Each request has its own try, so one failure only increments failed and sets
					// status "4" while the remaining attachments are still fetched.
					foreach (Dictionary<string, object> attachmentKeys in missingAttachments)
					{
						try
						{
							var attachment = FormService.GetService(settings.ServiceId, tracePath).RequestAttachment(attachmentKeys.GetAs<string>("formulieridentificatie"), attachmentKeys.GetAs<int>("sjabloonversie"), attachmentKeys.GetAs<string>("sublineidentificatie"), attachmentKeys.GetAs<int>("regelnummer"));
							// Maps the query columns to wusbijlagen column names and adds the
							// fetched content type and content.
							Dictionary<string, object> attachmentRow = new Dictionary<string, object>
							{
								{"bijlageid",  attachmentKeys.GetAs<int>("bijlageid")},
								{"formulierid",  attachmentKeys.GetAs<int>("formulierid")},
								{"volgnummer",  attachmentKeys.GetAs<int>("Regelnummer")},
								{"identificatie",  attachmentKeys.GetAs<string>("sublineidentificatie")},
								{"beschrijving",  attachmentKeys.GetAs<string>("beschrijving")},
								{"contexttype",  attachment.ContextType},
								{"bijlage",  attachment.Content}};
							results.Add(attachmentRow);

							retrieved++;
						}
						catch (Exception)
						{
							failed++;
							status = "4";
						}

						Console.Write(".");
					}
				}

				foreach (Dictionary<string, object> content in results)
				{
					// Each gathered row is written to the report under "bijlagen".
					CreateOrUpdateWusObject(reportid, "bijlagen", content);
				}

				// For a new report, retrieved and failed count all certificates processed so far.
				// status becomes "4" as soon as any fetch fails.
				if (newReport && reportid > -1)
				{
					// Example: the first certificate retrieves 3 and fails 0, the second retrieves
					// 2 and fails 1. The second update writes l3=5, l8=1 and signaalids '4'.
					sqlBase.ExecuteQuery($"update geverslag set klaar=getdate(), l2=1, l3={attachmentsRetrieved + retrieved}, l8={attachmentsFailed + failed}, l6= 0, l7=0, m1={messageLog.ToString().Quote()}, signaalids = '{(attachmentsFailed + failed > 0 ? "4" : status)}' where verslagid={reportid}");
				}

				// Totals are added only after the update, so that update counts the current
				// certificate exactly once.
				attachmentsFailed += failed;
				attachmentsRetrieved += retrieved;
			}
			Console.WriteLine($"ophalen bijlages {attachmentsRetrieved} opgehaald en {attachmentsFailed} mislukt");
			Logger.Info($"ophalen bijlages {attachmentsRetrieved} opgehaald en {attachmentsFailed} mislukt");
			// When nothing was retrieved, this fixed text is returned even if failures occurred.
			var returnstring = attachmentsRetrieved == 0 ? "geen bijlages opgehaald" : $"ophalen bijlages {attachmentsRetrieved} opgehaald en {attachmentsFailed} mislukt";

			return returnstring;
		}

		[EvalMethod("GetAndProcessKeiNotifications" )]
		public string GetAndProcessKeiNotifications(int taskId, string server, string settings)
		{
			var value = settings.ToValueDictionary(false, true);
			string returnMessage = string.Empty;
			if(value.ContainsKey("generate") )
			{
				// The Generate value is passed as the case id. The template comes from
				// GenerateTemplate or the literal default.
				string newId = this.GenerateWusCase(value.GetAs("Generate", 0), string.Empty, string.Empty, value.GetAs<string>("GenerateTemplate", "TZ:a04f0cbc78f44281bda61e37fe3727c8"), taskId, server);
				// A non-blank id that does not start with "fout" counts as success and is stored
				// as zaakidentificatie on the rlzaak row for that case id.
				if( !newId.IsBlank() && !newId.StartsWith("fout", StringComparison.OrdinalIgnoreCase) )
				{
					Logger.Info("new case generated :" + newId );
					Console.WriteLine("new case generated :" + newId);
					sqlBase.ExecuteQuery($"update rlzaak set zaakidentificatie = {newId.Quote()} where zaakid = {value.GetAs("Generate", 0)} ");
				}
				else
				{
					Console.WriteLine("new case generation failed");
				}
			}

			returnMessage += GetKeiNotifications(taskId, server, settings);
			// A result starting with "fout:" ends the call here, so attachments are not sent and
			// notifications are not processed.
			if( returnMessage.StartsWith("fout:") )
				return returnMessage;

			returnMessage += "\r\n" + SendKeiAttachments(taskId, server, settings);

			// Notification processing runs only when Testomgeving is false or absent.
			if( !value.GetAs<bool>("Testomgeving"))
				returnMessage += "\r\n" + ProcessNotifications(taskId, server, settings);

			// retryNotifications is not filled in this method. Any ids it holds are appended to
			// the message and logged.
			if( retryNotifications.Any() )
			{
				returnMessage += "\r\ngemiste notificaties :" + string.Join<int>(",", retryNotifications);
				Logger.Info("gemiste notificaties :" + string.Join<int>(",", retryNotifications));
				if (Debugger.IsAttached) Debugger.Break();
			}

			// This removes blank lines left by empty sub-results, and the trim drops outer breaks.
			// For example, an empty GetKeiNotifications result leaves a leading "\r\n" that is
			// removed here.
			returnMessage = returnMessage.ReplaceAll("\r\n\r\n", "\r\n");
			return returnMessage.Trim('\r', '\n');
		}
	}
}
