using ELROTIA.Components.Authenticate;

namespace ActivationMain
{
    /// <summary>
    /// Decides whether the stored license counts as activated. The outcome is kept in fields, so
    /// HasTrialExpired reflects what IsProductActivated found.
    /// </summary>
    public class ActivationVerify
    {
        #region Member variables

        /// <summary>
        /// Indicates if validation was successful
        /// </summary>
        bool bSuccess; //default value is false

        /// <summary>
        /// Indicates whether the trial period has expired, used only when bSuccess is false
        /// </summary>
        bool isTrialExp;

        /// <summary>
        /// Instance of ActivationHelper
        /// </summary>
        ActivationHelper helper = new ActivationHelper();
        #endregion

        /// <summary>
        /// Check if trial period has expired
        /// </summary>
        /// <returns>true if trial period has expired</returns>
        public bool HasTrialExpired()
        {
            return isTrialExp;
        }

        /// <summary>
        /// Checks if the product is activated
        /// </summary>
        /// <returns>boolean true if validation succeeds, false otherwise</returns>
        public bool IsProductActivated()
        {

            //Get the serial key
            string serialKey = ActivationHelper.GetSerialFromRegistry();

            /* 
             * if product is trial, check if trial period is valid
             * if product is full, call validateSerial() to check hardware Id
             */
            if (serialKey != null && serialKey.Length > 0)
            {
                // Only a result of 0 lets a key through, apart from the literal "TRIALKEY", which
                // passes whatever that result is. An exception from isValidSerialKey is not caught
                // here.
                int isValidSeiral = -1;

                //Check Whether valid Activation Key is set while install
                isValidSeiral = ActivationHelper.isValidSerialKey(serialKey.ToCharArray());

                //If the result of valid Serial Key is not 0 ,it may be empty registry 
                //Check Machine id for Trial License
                if (isValidSeiral == 0 || serialKey == "TRIALKEY")
                {
                    // A full license is accepted here without ValidateSerial or the trial expiry
                    // check.
                    if (helper.GetInstallType(serialKey) != InstallType.FULL)
                    {
                        if (helper.ValidateSerial(serialKey))
                        {
                            //Check if trial has expired
                            if (helper.HasTrialEnded(serialKey))
                            {
                                bSuccess = false;
                                // isTrialExp is never cleared on this instance, so it stays true
                                // after a later success.
                                isTrialExp = true;

                            }
                            else
                            {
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
                        bSuccess = true;
                    }

                }
            }

            // With no stored key, or a key stopped by the check above, bSuccess is not assigned.
            // The previous call's result is returned in that case, which is false on a new
            // instance.
            return bSuccess;
        }

    }
}
