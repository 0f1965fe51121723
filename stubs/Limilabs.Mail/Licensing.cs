// Stand-in for Limilabs Mail.dll (Limilabs.Mail.Licensing): where the licence file is looked for and whether it is there.
using System;
using System.IO;

namespace Limilabs.Mail.Licensing
{
    public enum LicenseStatus
    {
        NoLicenseFile,
        Invalid,
        Valid
    }

    public static class LicenseHelper
    {
        public static string GetLicensePath() => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MailLicense.xml");

        /// <summary>
        /// NoLicenseFile when the licence file is missing. The stand-in cannot check the vendor's signature in the
        /// file, so a file that is there counts as Invalid: no licence is ever taken as valid here.
        /// </summary>
        public static LicenseStatus GetLicenseStatus() => File.Exists(GetLicensePath()) ? LicenseStatus.Invalid : LicenseStatus.NoLicenseFile;
    }
}
