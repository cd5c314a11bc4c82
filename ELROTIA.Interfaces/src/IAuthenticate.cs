/*
 * Declares the login contract: a dialog whose DialogResult gives the outcome, a setup form built
 * against an IApplication, read-only strings about the licence holder and remaining days, a
 * system-user flag, and Quit.
 */
using System;
using System.Windows.Forms;

namespace ELROTIA.Interfaces
{
    public interface IAuthenticate
    {
        DialogResult ShowAuthenticateWindow();

        Form GetUserSetup(IApplication app);

        String LicenseTo
        {
            get;
        }

        String UserName
        {
            get;
        }

        String CompanyName
        {
            get;
        }

        String DaysLeft
        {
            get;
        }

        String AuthInfo
        {
            get;
        }

        bool IsSystemUser
        {
            get;
        }

        void Quit();
    }
}
