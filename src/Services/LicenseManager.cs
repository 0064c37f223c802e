/*
 * Keeps the licence state as a key in a file in the working directory. Activate writes the trimmed
 * key only when it equals the expected constant, and IsLicensed rereads and trims the file and
 * makes the same exact, case-sensitive comparison.
 */
using System.IO;

namespace SelreTia.Services
{
    public static class LicenseManager
    {
        private const string ValidLicense = "LICENSE-KEY-PLACEHOLDER";
        private const string LicenseFile = "license.key";

        public static bool IsLicensed()
        {
            if (!File.Exists(LicenseFile))
                return false;

            string key = File.ReadAllText(LicenseFile).Trim();

            return key == ValidLicense;
        }

        public static bool Activate(string key)
        {
            if (key.Trim() != ValidLicense)
                return false;

            File.WriteAllText(LicenseFile, key.Trim());
            return true;
        }
    }
}
