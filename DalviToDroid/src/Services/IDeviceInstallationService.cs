namespace DalviTo.Services
{
    /// <summary>
    /// The device's push installation: the token that push registration gives, and whether this
    /// device can take notifications at all.
    /// </summary>
    public interface IDeviceInstallationService
    {
        /// <summary>
        /// Null until push registration has given a token.
        /// </summary>
        string Token { get; set; }

        bool NotificationsSupported { get; }
    }
}
