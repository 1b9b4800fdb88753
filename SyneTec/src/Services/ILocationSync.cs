using System.Threading.Tasks;
using Xamarin.Essentials;

namespace SyneTec.Services
{
    /// <summary>
    /// Service that handles quick start/stop stream of location updates
    /// </summary>
    public interface ILocationSync
    {
        /// <summary>
        /// gets the last known location
        /// </summary>
        Location LastKnownLocation { get; }

        /// <summary>
        /// Starts location streaming at the instructed update period
        /// </summary>
        void Start(int updatePeriod);

        /// <summary>
        /// Stops location streaming, but keeps history
        /// </summary>
        void Stop();

        /// <summary>
        /// Updates GPS only continuously for some time
        /// </summary>
        void Continue();

        /// <summary>
        /// Forces a refresh of the current location now
        /// </summary>
        Task<Location> RefreshCurrentLocationAsync(bool highAccuracy);

        /// <summary>
        /// Forces a refresh of the last known location
        /// </summary>
        Task<Location> RefreshLastKnownLocationAsync();

        /// <summary>
        /// Asks that the next location update be delivered without waiting for the period to
        /// elapse.
        /// </summary>
        void ForceNextUpdate();

        /// <summary>
        /// A token the implementation exposes for location push updates; it may be null before
        /// registration.
        /// </summary>
        string LocationPushToken { get; }
    }
}
