/*
 * Queries the Zaak SOAP endpoint for the list of case identifiers and for the details of one case.
 * It uses the client, certificate and request context built by the KeiService base class.
 * Instances come from the base registry by service id, not from a new object per call. When
 * TracePath is set, each raw response is also written there as a JSON file named with a timestamp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using _elmeVik;
using _calviTra.Kei.ZaakService;
using _selraLio;

namespace _calviTra.Services
{
	public class CaseService : KeiService<ZaakServiceClient, ZaakService>
	{
		/// <summary>
		/// Appended as is to the rechtspraakUrl given to the constructor to form the endpoint
		/// address.
		/// </summary>
		private const string ENDPOINT = "/v2.3/soap12mtom/Zaak";
		private const int MAXAANTALRIJEN = 50;

		public CaseService(string certName, string organisationId, string rechtspraakUrl)
			: base(certName, organisationId, rechtspraakUrl + ENDPOINT)
		{
		}
		public static CaseService GetService(string serviceId, string tracePath)
		{
			// The cast works because KeiService.RegisterClient stored a CaseService in the
			// registry for this generic pairing. An unknown non-empty id throws ArgumentException.
			return (CaseService)BaseGetService(serviceId, tracePath);
		}

		public List<string> GetCases()
		{
			ZoekAntwoord response = null;
			try
			{
				var caseList = new List<string>();

				response = Client.Zoek(new Verzoek
				{
					OperatieContext = CreateContext<VerzoekContext>()
				});
				if(!TracePath.IsBlank())
				{
					var file = $"zaken{DateTime.Now:yyyyMMddHHmmss}.json";
					File.WriteAllText(Path.Combine(TracePath, file), response.ToJson());
				}
				// A response with no processing result yields an empty list, not an error. A
				// result marked as not correctly processed becomes a KeiException.
				if(response?.Verwerkingsresultaat != null)
				{
					if(response.Verwerkingsresultaat.IndicatieCorrectVerwerkt)
					{
						caseList.AddRange(response.Zaken);
					}
					else
					{
						throw new KeiException<Antwoord>(response.Verwerkingsresultaat);
					}
				}
				return caseList;
			}
			catch(FaultException<Antwoord> e)
			{
				// SOAP faults that carry an Antwoord detail are rewrapped so callers only handle
				// KeiException. Unlike other exceptions, they are not logged here.
				throw new KeiException<Antwoord>(e, e.Detail);
			}
			catch(Exception e)
			{
				// This also logs the KeiException thrown above for an incorrect result before it
				// propagates.
				Logger.Error(e, "CaseService.GetCases failed with an exception");
				throw;
			}
		}

		public ZaakDetail GetCase(string id, out string jSon)
		{
			// Counts faults whose first message mentions S2S. The call is repeated after each of
			// the first three, so a persistent S2S fault makes four calls and the fourth returns
			// null.
			var sendSocketDisconnected = 0;
			while(true)
			{
				try
				{
					var request = new HaalOpVerzoek {
						Identificatie = id,
						OperatieContext = CreateContext<VerzoekContext>(id)
					};
					// jSon hands the caller the request that was sent. On a fault it is
					// overwritten with the fault messages instead.
					jSon = request.ToJson();

					var response = Client.HaalOp(request);
					if (!TracePath.IsBlank())
					{
						var file = $"zaak{DateTime.Now:yyyyMMddHHmmss}.json";
						File.WriteAllText(Path.Combine(TracePath, file), response.ToJson());
					}

					if (response?.Verwerkingsresultaat == null)
						return null;
					return response.Verwerkingsresultaat.IndicatieCorrectVerwerkt ? response.Zaak : null;
				}
				catch (FaultException<Antwoord> e)
				{
					// Message descriptions are joined with CRLF. Validation messages also show
					// their Gegeven value in parentheses after the description.
					jSon = "GetCase fout: " + string.Join("\r\n", e.Detail.Verwerkingsresultaat.Meldingen
						.Select(x => x.Omschrijving + (x is ValidatieMelding detail ? " (" + detail.Gegeven + ")" : "")));
					if(e.Detail.Verwerkingsresultaat.Meldingen[0].Omschrijving.Contains("S2S"))
					{
						sendSocketDisconnected++;
						if(sendSocketDisconnected > 3)
						{
							Logger.Warn(jSon);
							return null;
						}
						Console.Write($"CaseService Retry {sendSocketDisconnected}");
						continue;
					}
					// Returning a ZaakDetail whose Rekestnummer starts with "fout:" lets callers
					// tell these two faults apart from the null returned for other faults.
					if(jSon.Contains("Geen toegang", StringComparison.OrdinalIgnoreCase) ||
						jSon.Contains("Zaak niet gevonden", StringComparison.OrdinalIgnoreCase)  ) // this is a weird but valid situation because the zaak has apperently been removed from KEI
					{
						return new ZaakDetail {
							Rekestnummer = "fout:" + jSon 
						};
					}
					Console.WriteLine("");
					Console.WriteLine(jSon);
					Logger.Error(e, jSon);
					Logger.Warn(e.Detail.ToJson());
					return null;
				}
			}
		}
	}
}
