/*
 * Provides the shared plumbing for the SOAP service clients. A generic base builds a WCF client
 * with a client certificate for one endpoint, keeps a registry of instances per client type keyed
 * by service id, and uses reflection to fill the operation context every request needs.
 * KeiService.RegisterClient constructs one instance of each concrete service from a settings entry
 * and stores it. After that, the services' GetService methods fetch those shared instances from
 * the registry, so registration must happen before any GetService call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using _elmeVik;
using _calviTra.Debugging;
using _calviTra.Kei.BeslissingService;
using _calviTra.Kei.BerichtService;
using _calviTra.Kei.FormulierService;
using _calviTra.Kei.NotificatieService;
using _calviTra.Kei.PersoonsService;
using _calviTra.Kei.TaakService;
using _calviTra.Kei.ZaakService;
using _selraLio;
using _selraLio.Kei;

namespace _calviTra.Services
{
	public class KeiService<TServiceClient, TService>
		where TServiceClient : System.ServiceModel.ClientBase<TService>, new()
		where TService : class
	{
		/// <summary>
		/// Set once in the constructor and reused for every call made through the registered
		/// instance.
		/// </summary>
		protected TServiceClient Client;
		/// <summary>
		/// Each GetService call sets this, so the last caller's path applies to every holder of the
		/// shared instance. A blank value turns off response tracing.
		/// </summary>
		public string TracePath { get; set; }

		/// <summary>
		/// Because this is static in a generic class, there is one dictionary per
		/// TServiceClient/TService pairing. The same service id therefore maps to a separate
		/// instance in each pairing's registry.
		/// </summary>
		private static Dictionary<string, KeiService
			<TServiceClient, TService>> Clients { get; set; } = new Dictionary<string, KeiService<TServiceClient, TService>>();

		protected static KeiService<TServiceClient, TService> BaseGetService(string id, string tracePath)
		{
            // A known id wins. An unknown non-empty id falls through to the exception, while an
            // empty or null id falls back to the first registered entry.
            if(!string.IsNullOrEmpty(id) && Clients.ContainsKey(id))
            {
                Clients[id].TracePath = tracePath;
                return Clients[id];
            }
			if(string.IsNullOrEmpty(id) && Clients != null && Clients.Count >= 1 )
            {
                Clients.First().Value.TracePath = tracePath;
                return Clients.First().Value;
            }
            throw new ArgumentException("Client has not been created with this id : " + id);
        }

		public static void RegisterClient(string id, KeiService<TServiceClient, TService> service, bool LogDebug = false)
		{
			// This is a process-wide setting. Only the exact Ssl3|Tls combination is replaced,
			// with Tls|Tls11|Tls12; any other value is left unchanged.
			if(System.Net.ServicePointManager.SecurityProtocol == (System.Net.SecurityProtocolType.Ssl3 | System.Net.SecurityProtocolType.Tls))
			{
				System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
			}
			var inspectorBehavior = new InspectorBehavior();

			// The inspector is added to the service's own endpoint before the service is stored,
			// so every call through a registered instance passes through it.
			service.Client.Endpoint.EndpointBehaviors.Add(inspectorBehavior);
			// Registering an existing id replaces the earlier instance.
			if(Clients.ContainsKey(id))
			{
				Clients[id] = service;
			}
			else
			{
				Clients.Add(id, service);
			}
		}

		protected KeiConfig Configuration { get; set; } = new KeiConfig();

		public KeiService(string certName, string organisation, string endpoint)
		{
			try
			{
				// The client is created inside this using block, which passes AppConfig.Change the
				// .config file named after the application domain in the base directory. The
				// endpoint address set afterwards replaces the address from that configuration.
				using(AppConfig.Change(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.FriendlyName + ".config")))
				{
					Client = Activator.CreateInstance<TServiceClient>();
				}
				Client.Endpoint.Address = new System.ServiceModel.EndpointAddress(endpoint);

				// The certificate is chosen by organisation, the same value that CreateContext
				// puts into every request as Organisatie.
				var x509CertificateStore = new PKIoCertificate(organisation);
				Client.ClientCredentials.ClientCertificate.Certificate = x509CertificateStore.X509Certificate;

				// CreateContext copies these values into every request. ExternalRelations is the
				// fallback external reference, and Register must name an enum member when the
				// context's Register property is an enum.
				Configuration.ExternalRelations = "Geen";
				Configuration.Organisation = organisation;
				Configuration.Register = "NHR";
				Configuration.SoftwareProvider = "zalviTor";
				Configuration.SoftwareName = "zalviTor";
				Configuration.SoftwareId = "2601";
			}
			catch(Exception e)
			{
				Logger.Error(e);
				throw;
			}
		}

		/// <summary>
		/// TContext must have ExterneReferentie, Organisatie and SoftwareVersie properties, and
		/// SoftwareVersie's type needs a parameterless constructor plus Leverancier, Pakketnaam and
		/// Versie properties. If one is missing, GetProperty returns null and the call fails with
		/// NullReferenceException. Register is optional.
		/// </summary>
		protected TContext CreateContext<TContext>(string externalReference = "") where TContext : new()
		{
			var context = new TContext();
			// An empty or null reference falls back to Configuration.ExternalRelations, so
			// CreateContext<VerzoekContext>() sends "Geen" while GetCase sends the case id.
			typeof(TContext).GetProperty("ExterneReferentie").SetValue(context,
				string.IsNullOrEmpty(externalReference) ? Configuration.ExternalRelations : externalReference);
			typeof(TContext).GetProperty("Organisatie").SetValue(context, Configuration.Organisation);
			var propertyInfo = typeof(TContext).GetProperty("Register");
			if(propertyInfo != null)
			{
				if(propertyInfo.PropertyType.IsEnum)
				{
					// Enum.Parse throws ArgumentException if the enum has no member named by
					// Configuration.Register.
					propertyInfo.SetValue(context, Enum.Parse(propertyInfo.PropertyType, Configuration.Register));
				}
				else
				{
					propertyInfo.SetValue(context, Configuration.Register);
				}
			}
			var propertyInfo2 = typeof(TContext).GetProperty("SoftwareVersie").PropertyType;
			var instance = Activator.CreateInstance(propertyInfo2);
			instance.GetType().GetProperty("Leverancier").SetValue(instance, Configuration.SoftwareProvider);
			instance.GetType().GetProperty("Pakketnaam").SetValue(instance, Configuration.SoftwareName);
			instance.GetType().GetProperty("Versie").SetValue(instance, Configuration.SoftwareId);
			typeof(TContext).GetProperty("SoftwareVersie").SetValue(context, instance);

			return context;
		}
	}

	public static class KeiService
	{
		/// <summary>
		/// All seven services share kei.ServiceId, kei.Name, kei.Kvk and kei.Url. Each is
		/// constructed, loading its certificate, right away, so an exception in any constructor
		/// stops the remaining registrations.
		/// </summary>
		public static void RegisterClient(KeiSettings kei, bool logDebug = false)
		{
			KeiService<ZaakServiceClient, ZaakService>.RegisterClient(kei.ServiceId,
				new CaseService(kei.Name, kei.Kvk, kei.Url), logDebug);

			KeiService<
					NotificatieServiceClient,
					NotificatieService>.RegisterClient(kei.ServiceId,
				new NotificationService(kei.Name, kei.Kvk, kei.Url), logDebug);
			KeiService<
					TaakServiceClient,
					TaakService>.RegisterClient(kei.ServiceId,
				new TaskService(kei.Name, kei.Kvk, kei.Url), logDebug);
			KeiService<
					FormulierServiceClient,
					FormulierService>.RegisterClient(kei.ServiceId,
				new FormService(kei.Name, kei.Kvk, kei.Url), logDebug);
			KeiService<
					PersoonServiceClient,
					PersoonService>.RegisterClient(kei.ServiceId,
				new PersonService(kei.Name, kei.Kvk, kei.Url), logDebug);

			KeiService<
					BerichtServiceClient,
					BerichtService>.RegisterClient(kei.ServiceId,
				new MessageService(kei.Name, kei.Kvk, kei.Url), logDebug);
			KeiService<
					BeslissingServiceClient,
					BeslissingService>.RegisterClient(kei.ServiceId,
				new DecisionService(kei.Name, kei.Kvk, kei.Url), logDebug);
		}
	}
}
