/*
 * Impersonates a Windows user from a name, domain and password. It first reverts to the process
 * identity, then logs the user on interactively, duplicates the token at impersonation level and
 * impersonates it, keeping the user's SID string for getAuthInfo. undoImpersonation ends the
 * impersonation and needs an earlier successful impersonateValidUser, since until then the context
 * is null.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace ELROTIA.Components.Authenticate
{
    public class Authorizer
    {
        // obtains user token
        [DllImport("advapi32.dll")]
        public static extern int LogonUserA(string lpszUserName,
            string lpszDomain, string lpszPassword, int dwLogonType,
            int dwLogonProvider, ref IntPtr phToken);

        // closes open handes returned by LogonUser
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public extern static bool CloseHandle(IntPtr handle);

        // creates duplicate token handle
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public extern static int DuplicateToken(IntPtr hToken,
            int impersonationLevel, ref IntPtr hNewToken);

        // reverts to process owner
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public extern static bool RevertToSelf();


        // private member variables for provider and logon type...
        private const int LOGON32_LOGON_INTERACTIVE = 2;
        private const int LOGON32_LOGON_NETWORK = 3;

        private const int LOGON32_PROVIDER_DEFAULT = 0;
        private const int LOGON32_PROVIDER_WINNT50 = 3;
        private const int LOGON32_PROVIDER_WINNT40 = 2;
        private const int LOGON32_PROVIDER_WINNT35 = 1;

        /// <summary>
        /// Set only on a successful impersonateValidUser and used by undoImpersonation.
        /// </summary>
        private WindowsImpersonationContext impersonationContext;

        string authInfo = string.Empty;
        public string getAuthInfo()
        {
            return authInfo;
        }
        public bool impersonateValidUser(String userName, String domain, String password)
        {
            WindowsIdentity tempWindowsIdentity;
            IntPtr token = IntPtr.Zero;
            IntPtr tokenDuplicate = IntPtr.Zero;
            // Each step must succeed in order; any failure drops to the cleanup below and returns
            // false.
            if (RevertToSelf())
            {
                if (LogonUserA(userName, domain, password, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, ref token) != 0)
                {
                    // Level 2 is SecurityImpersonation in the Win32 SECURITY_IMPERSONATION_LEVEL
                    // values.
                    if (DuplicateToken(token, 2, ref tokenDuplicate) != 0)
                    {
                        tempWindowsIdentity = new WindowsIdentity(tokenDuplicate);
                        impersonationContext = tempWindowsIdentity.Impersonate();
                        if (impersonationContext != null)
                        {
                            // The SID string is kept for getAuthInfo; a failed call leaves the
                            // value from any earlier success.
                            authInfo = tempWindowsIdentity.User.Value;

                            CloseHandle(token);
                            CloseHandle(tokenDuplicate);

                            return true;
                        }
                    }
                }
            }
            // The failure path closes whichever of the two handles was actually opened.
            if (token != System.IntPtr.Zero)
                CloseHandle(token);
            if (tokenDuplicate != System.IntPtr.Zero)
                CloseHandle(tokenDuplicate);
            return false;
        }

        public void undoImpersonation()
        {
            impersonationContext.Undo();
        }
    }
}
