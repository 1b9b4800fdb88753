namespace DalviTo.Services
{
    /// <summary>
    /// Asks the platform for the app's runtime permissions.
    /// </summary>
    public interface IPermissionManager
    {
    }
}
