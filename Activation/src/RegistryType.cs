/*
 * Registry root that RegistryAccess.SetRegistryType selects for serial reads.
 */
namespace ELROTIA.Components.Authenticate
{
    public enum RegistryType
    {
        LocalMachine,
        CurrentUser,
    }
}
