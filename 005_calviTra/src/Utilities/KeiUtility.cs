using System.Configuration;
using System.Data;
using _selraLio;
using _selraLio.Kei;

namespace _calviTra.Utilities
{
    public static class KeiUtility
    {
        /// <summary>
        /// The KEI settings of one system certificate row (ilsysteemcertificaat: systeemcertificaatid,
        /// naam, nummer, administratieid, tznotificatiesvanaf, logfolder). A test installation uses
        /// the named KEI environment, any other the production one. The service address comes from
        /// the program's settings file: appSettings "KeiUrl.&lt;environment&gt;", else "KeiUrl".
        /// </summary>
        public static KeiSettings GetKeiSettings(this DataRow row, bool testEnvironment, string environmentName)
        {
            var environment = testEnvironment ? environmentName : "Productie";
            var id = row.GetAs<int>("systeemcertificaatid");
            return new KeiSettings
            {
                SystemCertificateId = id,
                BedrijfId = row.GetAs<int>("administratieid"),
                Name = row.GetAs<string>("naam"),
                Organisation = row.GetAs<string>("naam"),
                Kvk = row.GetAs<string>("nummer"),
                LastNumber = row.GetAs<int>("tznotificatiesvanaf"),
                LogFolder = row.GetAs("logfolder", ""),
                WusEnvironmentName = environment,
                // The numbers the certificate test uses: 60 test, 70 acceptance, 0 production.
                WusEnvironment = environment == "Test" ? 60 : environment == "Acceptatie" ? 70 : 0,
                Url = (ConfigurationManager.AppSettings["KeiUrl." + environment] ?? ConfigurationManager.AppSettings["KeiUrl"])?.TrimEnd('/'),
                ServiceId = id + "_" + environment
            };
        }
    }
}
