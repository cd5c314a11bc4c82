using ELROTIA.Components.Authenticate;
using ELROTIA.Interfaces;
using Microsoft.Win32;
using Xunit;

namespace ELROTIA.Tests
{
    public class ActivationTests
    {
        /// <summary>
        /// As after an install (application key, no serial): a serial typed into ActivationMain is
        /// refused by the licence library stand-in, nothing is stored, and StandaloneVerify does not
        /// let the program run.
        /// </summary>
        [Fact]
        public void EnteredSerialIsRefusedAndTheProductStaysUnactivated()
        {
            // A Debug-built ELROTIA.Interfaces.dll would offer to skip activation (a modal question).
            Assert.True(Xutility.IsReleaseMode());
            string appKey = RegistryAccess.SOFTWARE_KEY + "\\" + RegistryAccess.COMPANY_NAME + "\\" + RegistryAccess.GetAppName();
            bool created = Registry.CurrentUser.OpenSubKey(appKey) == null;
            Registry.CurrentUser.CreateSubKey(appKey).Close();
            try
            {
                RegistryAccess.SetRegistryType(RegistryType.CurrentUser);
                Assert.Null(ActivationHelper.GetSerialFromRegistry());

                Assert.False(new ActivationHelper().IsEnteredLicenseValid("ABCD-EFGH-IJKL-MNOP"));
                Assert.False(new StandaloneVerify().CanAppRun());
                Assert.Null(ActivationHelper.GetSerialFromRegistry());
            }
            finally
            {
                if (created)
                    Registry.CurrentUser.DeleteSubKeyTree(appKey);
            }
        }
    }
}
