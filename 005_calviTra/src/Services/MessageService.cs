/*
 * Reads, sends and lists messages through the Bericht SOAP endpoint, using the shared instance
 * registered through the KeiService base. Reads and searches turn an incorrect processing result
 * or a SOAP fault into KeiException. Sending instead reports a fault as a returned string. With
 * TracePath set, responses are also written there as JSON files named with a timestamp.
 */
using System;
using System.IO;
using System.ServiceModel;
using _elmeVik;
using _calviTra.Kei.BerichtService;
using _selraLio;

namespace _calviTra.Services
{
	public class MessageService : KeiService<BerichtServiceClient, BerichtService>
	{
		private const string ENDPOINT = "/v2/soap12mtom/Bericht";

		public MessageService(string certName, string organisationId, string rechtspraakUrl)
			: base(certName, organisationId, rechtspraakUrl + ENDPOINT)
		{
		}

		public static MessageService GetService(string serviceId, string tracePath)
		{
			// The cast relies on KeiService.RegisterClient having stored a MessageService under
			// the id.
			return (MessageService)BaseGetService(serviceId, tracePath);
		}
		public BerichtDetail GetMessage(string id)
		{
			try
			{
				var response = Client.HaalOp(new HaalOpVerzoek
				{
					OperatieContext = CreateContext<VerzoekContext>(),
					Object = new ObjectIdentificatie { Identificatie = id }
				});
				if(!TracePath.IsBlank())
				{
					var file = $"bericht{DateTime.Now:yyyyMMddHHmmss}.json";
					File.WriteAllText(Path.Combine(TracePath, file), response.ToJson());
				}

				// A missing processing result returns null, while a result flagged as not
				// correctly processed throws. Null and an exception therefore mean different
				// things to callers.
				if(response?.Verwerkingsresultaat == null)
					return null;
				if(response.Verwerkingsresultaat.IndicatieCorrectVerwerkt)
				{
					return response.Bericht;
				}
				throw new KeiException<Antwoord>(response.Verwerkingsresultaat);
			}
			catch(FaultException<Antwoord> e)
			{
				throw new KeiException<Antwoord>(e, e.Detail);
			}
		}

		public string SendMessage(string from, string subject, string content, ObjectIdentificatieEnType belongsTo,
			string responseTo, bool optionUrgent, bool optionConfidential, BerichtBijlage[] attachments, out string jSon)
		{
			// Assigned before the try because the catch block returns normally, and the out
			// parameter must be set on that path too.
			jSon = "";
			try
			{
				var request = new MaakAanVerzoek
				{
					OperatieContext = CreateContext<VerzoekContext>(),
					Auteur = from,
					BehoortBij = belongsTo,
					Bijlagen = attachments,
					InAntwoordOp = responseTo,
					IndicatieSpoed = optionUrgent,
					IndicatieVertrouwelijk = optionConfidential,
					Inhoud = content,
					Onderwerp = subject
				};
				jSon = request.ToJson();

				var response = Client.MaakAan(request);
				if(!TracePath.IsBlank())
				{
					var file = $"Notifatie{DateTime.Now:yyyyMMddHHmmss}.json";
					// Request and response are written to one file, separated by CRLF.
					File.WriteAllText(Path.Combine(TracePath, file), request.ToJson() + "\r\n" + response.ToJson());
				}
				if(response?.Verwerkingsresultaat == null)
					return null;
				if(response.Verwerkingsresultaat.IndicatieCorrectVerwerkt)
				{
					return response.Identificatie;
				}
				// This KeiException is not caught below, so only SOAP faults become the "fout:"
				// return value.
				throw new KeiException<Antwoord>(response.Verwerkingsresultaat);
			}
			catch(FaultException<Antwoord> e)
			{
				// Only the first message of the fault is reported. A validation message also
				// appends its Gegeven value in parentheses.
				Logger.Error(e, "Fout bij het versturen van bericht: " + e.Detail.Verwerkingsresultaat.Meldingen[0].Omschrijving +
					(e.Detail.Verwerkingsresultaat.Meldingen[0] is ValidatieMelding detail ? " (" + detail.Gegeven + ")" : ""));
				// On a fault, callers get a string starting with "fout: " instead of an
				// identifier, so a returned value must be checked for that prefix.
				return "fout: " + e.Detail.Verwerkingsresultaat.Meldingen[0].Omschrijving + (e.Detail.Verwerkingsresultaat.Meldingen[0] is ValidatieMelding detail1 ? " (" + detail1.Gegeven + ")" : "");
			}
		}

		public BerichtReferentie[] FindMessages(ObjectIdentificatieEnType belongsTo)
		{
			try
			{
				// Lists the message references attached to the given object and returns the
				// response's Berichten array as is.
				var response = Client.Raadpleeg(new RaadpleegVerzoek
				{
					OperatieContext = CreateContext<VerzoekContext>(),
					BehoortBij = belongsTo
				});
				if(!TracePath.IsBlank())
				{
					var file = $"berichten{DateTime.Now:yyyyMMddHHmmss}.json";
					File.WriteAllText(Path.Combine(TracePath, file), response.ToJson());
				}

				if(response?.Verwerkingsresultaat == null)
					return null;
				if(response.Verwerkingsresultaat.IndicatieCorrectVerwerkt)
				{
					return response.Berichten;
				}
				throw new KeiException<Antwoord>(response.Verwerkingsresultaat);
			}
			catch(FaultException<Antwoord> e)
			{
				throw new KeiException<Antwoord>(e, e.Detail);
			}
		}
	}
}
