using System;
using System.Linq;
using System.Xml.Linq;

namespace ServiceConfig
{
    /// <summary>
    /// The KEI client settings in 2Serve's config file. The KEI clients (005 calviTra) read their
    /// binding and endpoint, keyed by contract name, from the &lt;system.serviceModel&gt; block of the
    /// program's own .exe.config, and then replace the endpoint address by the KEI address of the
    /// environment (see 005_calviTra/kei.client.config).
    /// </summary>
    public static class ConfigTool
    {
        private const string BindingName = "KeiSoap12";

        // Endpoint name and contract of each KEI service client.
        private static readonly string[][] KeiEndpoints =
        {
            new[] { "ZaakService", "Kei.ZaakService.ZaakService" },
            new[] { "NotificatieService", "Kei.NotificatieService.NotificatieService" },
            new[] { "TaakService", "Kei.TaakService.TaakService" },
            new[] { "FormulierService", "Kei.FormulierService.FormulierService" },
            new[] { "PersoonService", "Kei.PersoonsService.PersoonService" },
            new[] { "BerichtService", "Kei.BerichtService.BerichtService" },
            new[] { "BeslissingService", "Kei.BeslissingService.BeslissingService" },
            new[] { "EindgebruikerService", "Kei.EindgebruikerService.EindgebruikerService" },
            new[] { "MetadataService", "Kei.MetadataService.MetadataService" }
        };

        /// <summary>
        /// Puts the KEI binding (SOAP 1.2) in the file when it is missing, and gives it the transport
        /// that the scheme of the KEI endpoint addresses asks for: httpsTransport (with the client
        /// certificate that the clients send) for https, httpTransport otherwise.
        /// </summary>
        public static void UpdateHttpsTransport(string configFile)
        {
            XDocument doc = XDocument.Load(configFile);
            XElement serviceModel = GetOrAdd(doc.Root, "system.serviceModel");
            XElement customBinding = GetOrAdd(GetOrAdd(serviceModel, "bindings"), "customBinding");
            bool changed = false;
            XElement binding = customBinding.Elements("binding").FirstOrDefault(x => (string)x.Attribute("name") == BindingName);
            if (binding == null)
            {
                binding = new XElement("binding", new XAttribute("name", BindingName), new XAttribute("sendTimeout", "00:05:00"), new XAttribute("receiveTimeout", "00:05:00"),
                    new XElement("textMessageEncoding", new XAttribute("messageVersion", "Soap12")),
                    new XElement("httpTransport", new XAttribute("maxReceivedMessageSize", "2147483647"), new XAttribute("maxBufferSize", "2147483647")));
                customBinding.Add(binding);
                changed = true;
            }

            bool https = KeiEndpointElements(serviceModel).Any(x => ((string)x.Attribute("address") ?? "").StartsWith("https:", StringComparison.OrdinalIgnoreCase));
            XElement transport = binding.Elements().First(x => x.Name == "httpTransport" || x.Name == "httpsTransport");
            if (https != (transport.Name == "httpsTransport"))
            {
                transport.Name = https ? "httpsTransport" : "httpTransport";
                transport.SetAttributeValue("requireClientCertificate", https ? "true" : null);
                changed = true;
            }
            if (changed)
            {
                doc.Save(configFile);
            }
        }

        /// <summary>
        /// Adds the endpoint of each KEI service that the file lacks, on the KEI binding, with the
        /// address of the KEI endpoints already there (the clients replace it by the environment's
        /// KEI address).
        /// </summary>
        public static void UpdateEndpoints(string configFile)
        {
            XDocument doc = XDocument.Load(configFile);
            XElement client = GetOrAdd(GetOrAdd(doc.Root, "system.serviceModel"), "client");
            string address = (string)KeiEndpointElements(doc.Root.Element("system.serviceModel")).FirstOrDefault()?.Attribute("address") ?? "http://127.0.0.1:8089/kei";
            bool changed = false;
            foreach (string[] endpoint in KeiEndpoints)
            {
                if (!client.Elements("endpoint").Any(x => (string)x.Attribute("contract") == endpoint[1]))
                {
                    client.Add(new XElement("endpoint", new XAttribute("name", endpoint[0]), new XAttribute("address", address), new XAttribute("binding", "customBinding"),
                        new XAttribute("bindingConfiguration", BindingName), new XAttribute("contract", endpoint[1])));
                    changed = true;
                }
            }
            if (changed)
            {
                doc.Save(configFile);
            }
        }

        private static System.Collections.Generic.IEnumerable<XElement> KeiEndpointElements(XElement serviceModel)
        {
            return serviceModel.Element("client")?.Elements("endpoint").Where(x => (string)x.Attribute("bindingConfiguration") == BindingName && KeiEndpoints.Any(k => k[1] == (string)x.Attribute("contract")))
                ?? Enumerable.Empty<XElement>();
        }

        private static XElement GetOrAdd(XElement parent, string name)
        {
            XElement element = parent.Element(name);
            if (element == null)
            {
                element = new XElement(name);
                parent.Add(element);
            }
            return element;
        }
    }
}
