using Android.Content;
using Android.Gms.Common;
using DalviTo.Services;

namespace DalviTo.Droid.Services
{
    public class DeviceInstallationService : IDeviceInstallationService
    {
        private readonly Context _context;

        public DeviceInstallationService(Context context)
        {
            _context = context;
        }

        public string Token { get; set; }

        /// <summary>
        /// Push goes through FCM, so notifications need Google Play services on the device.
        /// </summary>
        public bool NotificationsSupported
            => GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(_context) == ConnectionResult.Success;
    }
}
