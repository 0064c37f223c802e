/*
 * Checks that LicenseManager refuses a wrong or blank key, writes no license.key after a refusal,
 * and reports unlicensed in an empty folder.
 */
using System.IO;
using SelreTia.Services;
using Xunit;

namespace SelreTia.Tests
{
    public class LicenseManagerTests : TempFolderTest
    {
        [Fact]
        public void WrongOrBlankKey_IsRefused_AndWritesNoFile()
        {
            Assert.False(LicenseManager.IsLicensed());

            Assert.False(LicenseManager.Activate("AAAA-BBBB-CCCC-DDDD"));
            Assert.False(LicenseManager.Activate("   "));
            Assert.False(File.Exists("license.key"));
            Assert.False(LicenseManager.IsLicensed());

            // Writing the refused key straight into license.key still leaves IsLicensed false, so
            // the check reads the file's contents, not only its existence.
            File.WriteAllText("license.key", "AAAA-BBBB-CCCC-DDDD");
            Assert.False(LicenseManager.IsLicensed());
        }
    }
}
