/*
 * Implements IAuthenticate for a standalone install: decides from registry data whether the
 * product may run, shows the activation and login forms, and exposes who logged in. CanAppRun
 * looks at the current-user and local-machine version keys and copies local-machine values into
 * the current user when ActivationHelper reports they differ. It then validates the current-user
 * serial through IsProductActivated. ShowAuthenticateWindow runs that check, enforces the
 * simultaneous-user limit, then shows the login form, or on failure runs the activation form and
 * checks again. Non-release builds may offer to continue without activation when no key exists.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using myUtil = ELROTIA.Interfaces.Xutility;

namespace ELROTIA.Components.Authenticate
{
	/// <summary>
	/// Summary description for StandaloneVerify.
	/// </summary>
	public class StandaloneVerify : IAuthenticate
	{
		System.String username;
		System.String authinfo;
		frmStandaloneUserSetup usersetup;
		bool isSystemUser;
		frmActivation fActivate = null;		
		/// <summary>
		/// Kept across calls. If the serial is missing or fails validation, IsProductActivated
		/// returns whatever an earlier call left here.
		/// </summary>
		Boolean bSuccess = false;
		ActivationHelper helper = new ActivationHelper();
		/// <summary>
		/// Set only when the serial validates but its trial has ended; AskToActivate reads it
		/// through HasTrialExpired.
		/// </summary>
		bool isTrialExp = false;
		bool isCopied = false;
		
		public StandaloneVerify()
		{
		}

		public bool HasTrialExpired()
		{
			return isTrialExp;
		}

		public bool IsProductActivated()
		{			
			String serial = ActivationHelper.GetSerialFromRegistry();
			if(serial != null && serial.Length > 0)
			{
				int iRes = -1;
				try
				{					
					// Any exception from validation is swallowed and leaves iRes at -1, which
					// counts as invalid.
					iRes = ActivationHelper.isValidSerialKey(serial.ToCharArray());
				}
				catch(Exception)
				{
				}
				// A serial passes when isValidSerialKey returns 0 or when it is the literal
				// "TRIALKEY". Non-FULL installs then need ValidateSerial and a trial that has not
				// ended. On success the last-use time is saved and the license type is set to
				// TRIAL; FULL installs are marked FULL straight away.
				if(iRes == 0 || serial == "TRIALKEY")
				{
					if(helper.GetInstallType(serial) != InstallType.FULL)
					{				
						if(helper.ValidateSerial(serial))
						{
							if(helper.HasTrialEnded(serial))
							{								
								bSuccess = false;
								isTrialExp = true;
							}										
							else
							{								
								helper.SaveLastUseTime();
								myUtil.ApplicationLicenseType = LicenseType.TRIAL;
								bSuccess = true;
							}
						}
						else
						{
							bSuccess = false;
						}						
					}					
					else 
					{						
						myUtil.ApplicationLicenseType = LicenseType.FULL;
						bSuccess = true;
					}
				}
			}
			return bSuccess;
		}
		/// <summary>
		/// True when the current-user Software key has no company subkey.
		/// </summary>
		public bool IsCUCompanyNull()
		{
			Microsoft.Win32.RegistryKey key1 = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegistryAccess.SOFTWARE_KEY, false);
			Microsoft.Win32.RegistryKey key2 = key1.OpenSubKey(RegistryAccess.COMPANY_NAME, false);
			if(key2 == null)
				return true;
			else 
				return false;
		}
		/// <summary>
		/// True when the current-user company key or its version subkey is missing.
		/// </summary>
		public bool IsHKCUAppNull()
		{
			Microsoft.Win32.RegistryKey key1 = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegistryAccess.SOFTWARE_KEY, false);
			Microsoft.Win32.RegistryKey key2 =  key1.OpenSubKey(RegistryAccess.COMPANY_NAME, false);
			Microsoft.Win32.RegistryKey appKey = null;
			if(key2 != null)
				appKey = key2.OpenSubKey(RegistryAccess.GetAppName(), false);
			if(appKey == null)
				return true;
			else 
				return false;
		}
		/// <summary>
		/// Same test as IsHKCUAppNull, but against the local-machine hive.
		/// </summary>
		public bool IsHKLMAppNull()
		{
			Microsoft.Win32.RegistryKey key1 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegistryAccess.SOFTWARE_KEY, false);
			Microsoft.Win32.RegistryKey key2 = key1.OpenSubKey(RegistryAccess.COMPANY_NAME, false);
			
			Microsoft.Win32.RegistryKey appKey = null;
			if(key2 != null)
				appKey = key2.OpenSubKey(RegistryAccess.GetAppName(), false);				
			if(appKey == null)
				return true;
			else
				return false;
		}
		/// <summary>
		/// Copies each value under the local-machine version key into the same path under the
		/// current user, converting each value with ToString, so every copied value is written back
		/// as a string.
		/// </summary>
		public bool CopyHKLMtoHKCU()
		{
			bool bResult = false;
			Microsoft.Win32.RegistryKey key1 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegistryAccess.SOFTWARE_KEY, false).OpenSubKey(RegistryAccess.COMPANY_NAME, false);
			if(key1 == null)
				return false;
			else
			{				
				Microsoft.Win32.RegistryKey appKey = key1.OpenSubKey(RegistryAccess.GetAppName(), false);
				if(appKey == null)					
					return false;
				if(appKey != null)
				{					
					String [] valueNames = appKey.GetValueNames();					
					// The hive switch stays in effect after this method returns, so later
					// RegistryAccess calls target the current user.
					RegistryAccess.SetRegistryType(RegistryType.CurrentUser);
					for(int i = 0; i<valueNames.Length; i++)
					{						
						String strName = valueNames[i];
						String ValueToBeSet = appKey.GetValue(strName).ToString();
						RegistryAccess.SetStringRegistryValue(strName, ValueToBeSet);
					}
					isCopied = true;
				}
				return bResult;
			}
		}
		public bool ValidateUniqueUser()
		{
			try
			{
				// Allow only limited users to launch the application
				System.Diagnostics.Process [] processes = System.Diagnostics.Process.GetProcessesByName("UnscrambX");
				// Fewer than two running processes, an owner that cannot be read, a limit of 0,
				// the trial serial or any exception all allow the run.
				if( processes == null || processes.Length < 2)
					return true;

				int simultaneousUsers = 0;

				List<string> users = new List<string>();
				for(int i =0; i < processes.Length; i++)
				{
					string[] owner = ELROTIA.Interfaces.Xutility.GetProcessOwner( processes[i] );
					if(owner != null && owner.Length > 1 )
					{
						string currentUser = owner[1] + "\\" + owner[0];
						if(!users.Contains(currentUser))
							users.Add(currentUser);
					}
					else
						return true;
				}

				RegistryAccess.SetRegistryType( RegistryType.CurrentUser );
				simultaneousUsers = ActivationHelper.GetSimultaneousUsers();
				if( simultaneousUsers == 0 ) 
					return true;
				string serialInRegistry = ActivationHelper.GetSerialFromRegistry();
				if (serialInRegistry == "TRIALKEY")
					return true;

				if( !ELROTIA.Interfaces.Xutility.IsReleaseMode() )
				{
					if ( simultaneousUsers != 0 )
					{
						if ( simultaneousUsers <  users.Count )
							return false;
						return true;
					}
					return true;
				}
				if ( simultaneousUsers <  users.Count )
					return false;
				return true;
			}
			catch
			{
				return true;
			}
		}

		/// <summary>
		/// When either the current-user or the local-machine version key exists, both build modes
		/// sync keys and validate under CurrentUser. Non-release builds can ask the user whether to
		/// continue without activation, where Yes counts as activated; in release builds missing
		/// keys refuse the run.
		/// </summary>
		public bool CanAppRun()
		{
			bool bActivated = false;
			// Not release mode then allow company name and serial key with copy of HKLM to HKCU
			if(!ELROTIA.Interfaces.Xutility.IsReleaseMode())
			{
				// CU Company is NULL
				if(IsHKCUAppNull())
				{
					// HKLM Company is NULL
					if(IsHKLMAppNull())
					{						
						// Yes lets the application run unactivated; No refuses at once.
						if(DialogResult.Yes == MessageBox.Show("Do you want to continue without activation", "The Unscrambler X", MessageBoxButtons.YesNo))
						{
							bActivated = true;
						}
						else 
						{
							return false;
						}
					}						
					else
					{
						// Check Keys are different or not in both and copy HKLM into HKCU
						if(ActivationHelper.AreKeyDifferent())
							CopyHKLMtoHKCU();
						
						RegistryAccess.SetRegistryType(RegistryType.CurrentUser);
						bActivated = IsProductActivated();
						// Keys are compared again after validation and copied once more if they
						// still differ.
						if(bActivated && ActivationHelper.AreKeyDifferent())
							CopyHKLMtoHKCU();						
					}					
				}
				else
				{
					// Check Keys are different or not in both and copy HKLM into HKCU
					if(ActivationHelper.AreKeyDifferent())
						CopyHKLMtoHKCU();
					// Try to validate the company name from HKCU
					RegistryAccess.SetRegistryType(RegistryType.CurrentUser);
					bActivated = IsProductActivated();
					if(!bActivated)
					{
						// When current-user validation fails and a local-machine key exists, the
						// run is refused; without one, the user is asked instead.
						if(!IsHKLMAppNull())
						{
							// HKLM Company is Not NULL				
							if(bActivated && ActivationHelper.AreKeyDifferent())
								CopyHKLMtoHKCU();
							else
								return false;
						}								
						else
						{
							if(DialogResult.Yes == MessageBox.Show("Do you want to continue without activation", "The Unscrambler X", MessageBoxButtons.YesNo))
							{
								bActivated = true;
							}
							else 
							{
								return false;
							}
						}		
					}
					else
					{
						if(bActivated && ActivationHelper.AreKeyDifferent())
							CopyHKLMtoHKCU();	
					}
				}
			}
			else
			{				
				// CU Company is NULL
				if(IsHKCUAppNull())
				{
					// HKLM Company is NULL
					if(IsHKLMAppNull())
					{						
						return false;
					}						
					else
					{
						// Check Keys are different or not in both and copy HKLM into HKCU
						if(ActivationHelper.AreKeyDifferent())
							CopyHKLMtoHKCU();
						RegistryAccess.SetRegistryType(RegistryType.CurrentUser);
						bActivated = IsProductActivated();
						if(bActivated && ActivationHelper.AreKeyDifferent())
							CopyHKLMtoHKCU();						
					}					
				}
				else
				{
					// Check Keys are different or not in both and copy HKLM into HKCU
					if(ActivationHelper.AreKeyDifferent())
						CopyHKLMtoHKCU();
					RegistryAccess.SetRegistryType(RegistryType.CurrentUser);
					bActivated = IsProductActivated();
					if(bActivated && ActivationHelper.AreKeyDifferent())
						CopyHKLMtoHKCU();	
				}
			}
			return bActivated;
		}
		
		private void AskToActivate()
		{
			if(HasTrialExpired())
				MessageBox.Show("Trial Expired. Please enter full key to activate", "The Unscrambler X");
			else
				MessageBox.Show("Product has not been activated. Please activate it", "The Unscrambler X");
		}

		public DialogResult ShowAuthenticateWindow()
		{
			// CanAppRun must come first, since it decides between the login path and the
			// activation path.
			bool bCanRun = CanAppRun();
			if(bCanRun)
			{
				if (!ValidateUniqueUser()) 
				{
					MessageBox.Show("User limit exceeded", "The Unscrambler X");
					return DialogResult.None;
				}
			   
				frmLogin login = new frmLogin();
				// When the login form reports no password is needed, OK is returned without
				// showing it, and username and authinfo stay null.
				if(login.isPasswordRq)
				{
					if(login.ShowDialog() == DialogResult.OK)
					{
						username = login.username;
						authinfo = login.securityIdentifier;
						isSystemUser = login.isSystemUser;
						return DialogResult.OK;
					}
					else 
					{						
						return DialogResult.Cancel;
					}
				}
				else
					return DialogResult.OK;     						
			}
			else
			{
				// In debug mode, without an application key, do not offer activation
				if(!ELROTIA.Interfaces.Xutility.IsReleaseMode())
				{					
					// In non-release builds with no application key in the selected hive, None is
					// returned and activation is not offered.
					if(!RegistryAccess.IsAppKeyFound())
					{
						if(!bCanRun)
							return DialogResult.None;
					}					
				}
				fActivate = new frmActivation();				
				// Application.Run blocks until the activation form closes; CanAppRun then checks
				// again against whatever the form stored.
				Application.Run(fActivate);

				if(CanAppRun())
				{
					if (!ValidateUniqueUser()) 
					{
						MessageBox.Show("User limit exceeded", "The Unscrambler X");
						return DialogResult.None;
					}
					// After activation, the login form is always shown whatever isPasswordRq says,
					// and isSystemUser is not updated from it.
					frmLogin login = new frmLogin();
					if(login.ShowDialog() == DialogResult.OK)
					{
						authinfo = login.securityIdentifier;
						username = login.username;	
						return DialogResult.OK;
					}
					else 
					{						
						return DialogResult.Cancel;
					}
				}
				else
					return DialogResult.None;

			}
		}

		public Form GetUserSetup(ELROTIA.Interfaces.IApplication app)
		{
			// Created on first call and reused, so an app passed on later calls is ignored.
			if (usersetup == null)
				usersetup = new frmStandaloneUserSetup(app);
			return usersetup;
		}

		public string UserName
		{
			get { return username; }
		}

		public string AuthInfo
		{
			get { return authinfo; }
		}
		public bool IsSystemUser
		{
			get { return isSystemUser; }
			set { isSystemUser = value; }
		}
		public string CompanyName
		{
			get
			{ 
				// Read from whichever hive RegistryAccess currently selects; null if the key or
				// value is missing.
				return RegistryAccess.GetStringRegistryValue("company", null);
			}
		}
		public string LicenseTo
		{
			get
			{ 
				return RegistryAccess.GetStringRegistryValue("name", null);
			}
		}
		public string DaysLeft
		{
			get
			{
				// For example, 12 days remaining on the trial key gives "Trial: 12 Days Left".
				return String.Format("Trial: {0} Days Left", frmActivation.GetDaysRemaining("TRIALKEY"));
			}
		}
		public void Quit()
		{
		}
	}
}
