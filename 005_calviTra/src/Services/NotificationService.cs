/*
 * Retrieves notifications from the notificatie SOAP endpoint in two ways: as a full paged search
 * from a date and sequence number, or one at a time for given sequence numbers. A one-row probe
 * also checks that the service answers. Both retrieval methods go through a private
 * GetNotifications overload, which builds the search request and traces request and response when
 * TracePath is set. An incorrect processing result or a SOAP fault becomes KeiException. On a
 * fault, the last response, or the fault detail if there is none, is also traced as an error file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using _elmeVik;
using _calviTra.Kei.NotificatieService;
using _selraLio;

namespace _calviTra.Services
{
	public class NotificationService : KeiService<NotificatieServiceClient, NotificatieService>
	{
		private const string ENDPOINT = "/v2.1/soap12mtom/notificatie";

		public NotificationService(string certName, string organisation, string rechtspraakUrl)
			: base(certName, organisation, rechtspraakUrl + ENDPOINT)
		{
		}

		public static NotificationService GetService(string serviceId, string tracePath)
		{
			return (NotificationService)BaseGetService(serviceId, tracePath);
		}

		public List<Notificatie> GetAllNotifications(DateTime? startDateFrom, int? sequenceNumberFrom)
		{
			// Declared outside the try so the fault handler can trace the last page received.
			ZoekAntwoord response = null;
			try
			{
				Logger.Trace("NotificatieService.GetNotifications: startDateFrom={0}, sequenceNumberFrom={1}", startDateFrom, sequenceNumberFrom);
				// build up the complete list by requesting chunks until indicatieBeperking == False
				var allNotifications = new List<Notificatie>();
				// Row number of the first result requested; the first page starts at row 1.
				int startPage = 1;
				const int MAXAANTALRIJEN = 50;
				do
				{
					Logger.Trace("NotificatieService.GetNotifications: Requesting page starting at row {0}", startPage);
					response = GetNotifications(startDateFrom, sequenceNumberFrom, MAXAANTALRIJEN, startPage);
					if(response?.Verwerkingsresultaat != null)
					{
						Logger.Trace("verwerkingsresultaat: {0}", response.Verwerkingsresultaat.IndicatieCorrectVerwerkt);
						if(response.Verwerkingsresultaat.IndicatieCorrectVerwerkt)
						{
							Logger.Trace("correctVerwerkt: {0} notificaties", response.Notificaties?.Length ?? 0);
							// A correct response without notifications adds nothing to the list.
							allNotifications.AddRange(response.Notificaties ?? new Notificatie[0]);
							if(response.Paginering?.IndicatieBeperking ?? false)
							{
								// The next page starts right after this one. For example, a page
								// with StartRij 1 and AantalRijen 50 that reports
								// IndicatieBeperking gives startPage 51.
								startPage = response.Paginering.StartRij + response.Paginering.AantalRijen;
							}
						}
						else
						{
							throw new KeiException<Antwoord>(response.Verwerkingsresultaat);
						}
					}
				} while(response?.Paginering?.IndicatieBeperking ?? false);

				return allNotifications;
			}
			catch(FaultException<Antwoord> e)
			{
				if(!TracePath.IsBlank())
				{
					string file;
					if(response != null)
					{
						file = $"Notifatie_err{DateTime.Now:yyyyMMddHHmmss}.json";
						File.WriteAllText(Path.Combine(TracePath, file), response.ToJson());
					} 
					else
					{
						file = $"Notifatie_err{DateTime.Now:yyyyMMddHHmmss}.json";
						File.WriteAllText(Path.Combine(TracePath, file), e.Detail.ToJson());
					}
				}
				// The fault is logged and then rewrapped, so callers see a KeiException that holds
				// the original fault.
				Logger.Error(e, "NotificatieService.GetNotifications failed with a FaultException");
				Logger.Warn("NotificatieService.GetNotifications FaultException detail: {0}", e.Detail?.Verwerkingsresultaat);
				throw new KeiException<Antwoord>(e, e.Detail);
			}
			catch(Exception e)
			{
				Logger.Error(e, "NotificatieService.GetNotifications failed with an exception");
				throw;
			}
		}

		public List<Notificatie> GetNotifications(List<int> notifications)
		{
			var notificationsList = new List<Notificatie>();
			ZoekAntwoord response = null;
			try
			{
				// get all notificaties 1 by 1
				foreach(var notificatie in notifications)
				{
					// Each sequence number is sent as VolgnummerVanaf, with a page of one row
					// starting at row 1. An empty input list makes no calls and returns an empty
					// list.
					response = GetNotifications(null, notificatie, 1, 1);
					if(response.Verwerkingsresultaat.IndicatieCorrectVerwerkt)
					{
						Logger.Trace("correct Verwerkt: {0} notificaties", response.Notificaties?.Length ?? 0);
						notificationsList.AddRange(response.Notificaties ?? new Notificatie[0]);
					}
					else
					{
						throw new KeiException<Antwoord>(response.Verwerkingsresultaat);
					}
				}
			}
			catch(FaultException<Antwoord> e)
			{
				// Same error tracing as GetAllNotifications: the last response if one was
				// received, otherwise the fault detail.
				if(!TracePath.IsBlank())
				{
					string file;
					if(response != null)
					{
						file = $"Notifatie_err{DateTime.Now:yyyyMMddHHmmss}.json";
						File.WriteAllText(Path.Combine(TracePath, file), response.ToJson());
					}
					else
					{
						file = $"Notifatie_err{DateTime.Now:yyyyMMddHHmmss}.json";
						File.WriteAllText(Path.Combine(TracePath, file), e.Detail.ToJson());
					}
				}
				Logger.Error(e, "NotificatieService.GetNotifications failed with a FaultException");
				Logger.Warn("NotificatieService.GetNotifications FaultException detail: {0}", e.Detail?.Verwerkingsresultaat);
				throw new KeiException<Antwoord>(e, e.Detail);
			}
			catch(Exception e)
			{
				Logger.Error(e, "NotificatieService.GetNotifications failed with an exception");
				throw;
			}
			return notificationsList;
		}

		private ZoekAntwoord GetNotifications(DateTime? startDateFrom, int? sequenceNumberFrom, int MAXAANTALRIJEN, int startRij)
		{
			var request = new ZoekVerzoek
			{
				DatumVanaf = (startDateFrom ?? new DateTime(1980, 1, 1)).ToUniversalTime(),
				VolgnummerVanaf = sequenceNumberFrom,
				OperatieContext = CreateContext<VerzoekContext>(),
				Paginering = new PagineerVerzoek
				{
					StartRij = startRij,
					AantalRijen = MAXAANTALRIJEN
				}
			};
			// The response is returned without checks, so callers decide how to treat a missing or
			// incorrect processing result.
			var response = Client.Zoek(request);
			Logger.Trace("NotificatieService.GetNotifications: Received page with {0} notifications", response?.Notificaties?.Length ?? 0);
			if(!TracePath.IsBlank())
			{
				var file = $"Notifatie{DateTime.Now:yyyyMMddHHmmss}.json";
				File.WriteAllText(Path.Combine(TracePath, file), request.ToJson() + "\r\n" + response.ToJson());
			}
			return response;
		}

		public bool TestNotifications()
		{
			try
			{
				// A one-row search over everything since 1980 serves as a check that the service
				// accepts requests from this client.
				var response = Client.Zoek(new ZoekVerzoek
				{
					DatumVanaf = new DateTime(1980, 1, 1).ToUniversalTime(),
					VolgnummerVanaf = 0,
					OperatieContext = CreateContext<VerzoekContext>(),
					Paginering = new PagineerVerzoek
					{
						StartRij = 0,
						AantalRijen = 1
					}
				});
				if(response?.Verwerkingsresultaat != null)
				{
					Logger.Trace("verwerkingsresultaat: {0}", response.Verwerkingsresultaat.IndicatieCorrectVerwerkt);
					if(response.Verwerkingsresultaat.IndicatieCorrectVerwerkt)
					{
						return true;
					}
				}
				// Any result other than a correctly processed one ends in an exception, so this
				// method never returns false.
				throw new KeiException<Antwoord>(response.Verwerkingsresultaat);
			}
			catch(FaultException<Antwoord> e)
			{
				Logger.Error(e, "NotificatieService.GetNotifications failed with a FaultException");
				Logger.Warn("NotificatieService.GetNotifications FaultException detail: {0}", e.Detail?.Verwerkingsresultaat);
				throw new KeiException<Antwoord>(e, e.Detail);
			}
			catch(Exception e)
			{
				Logger.Error(e, "NotificatieService.GetNotifications failed with an exception");
				throw;
			}
		}
	}
}
