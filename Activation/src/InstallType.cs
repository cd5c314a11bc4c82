namespace ELROTIA.Components.Authenticate
{
    /// <summary>
    /// The order follows native type codes 1 to 3 (TIMEBOMB, FILEKEY, PERMANENT), but the enum
    /// values are 0 to 2.
    /// </summary>
    public enum InstallType
    {
        TRIAL,
        ABSOLUTE,       //File Key Expiry Date
        FULL,
    }
}
