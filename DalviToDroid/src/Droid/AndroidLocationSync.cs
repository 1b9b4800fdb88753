/*
 * Tracks the device location for shared code and keeps the latest fix in LastKnownLocation, which
 * OnLocationChanged and both refresh methods write. Start subscribes this object to GPS and
 * network fixes at a minimum period, Stop drops that subscription, and Continue swaps in
 * unthrottled GPS-only fixes for ContinueTime. OnLocationChanged filters the periodic fixes and,
 * once Continue's time has passed, restores the state that Start or Stop left.
 * RefreshCurrentLocationAsync waits for one fresh fix through a separate listener, while
 * RefreshLastKnownLocationAsync only reads fixes Android already holds.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Locations;
using SyneTec;
using SyneTec.Services;

namespace DalviTo.Droid.Services
{
    /// <summary>
    /// Follows the device's location through Android's LocationManager, from GPS and the network.
    /// Periods are in milliseconds.
    /// </summary>
    public class AndroidLocationSync : Java.Lang.Object, ILocationSync, ILocationListener
    {
        /// <summary>
        /// How long Continue takes continuous GPS updates.
        /// </summary>
        public const int ContinueTime = 60000;

        private readonly Context _context;
        private int _updatePeriod;
        /// <summary>
        /// Set by Start and cleared by Stop; when continuous GPS ends, it decides between going
        /// back to periodic updates and stopping.
        /// </summary>
        private bool _started;
        /// <summary>
        /// Environment.TickCount in milliseconds when a fix was last kept, the base of the period
        /// check.
        /// </summary>
        private int _lastUpdate;
        private bool _forceNextUpdate;
        private bool _continuing;
        private int _continueStarted;

        public AndroidLocationSync(Context context)
        {
            _context = context;
        }

        private LocationManager Manager => (LocationManager)_context.GetSystemService(Context.LocationService);

        public Xamarin.Essentials.Location LastKnownLocation { get; private set; }

        public string LocationPushToken => null;

        public void Start(int updatePeriod)
        {
            _updatePeriod = updatePeriod;
            _started = true;
            _continuing = false;
            // Removing first means a second Start replaces the old subscription instead of adding
            // to it; a minimum distance of 0 lets fixes through however little the device moved.
            Manager.RemoveUpdates(this);
            Manager.RequestLocationUpdates(LocationManager.GpsProvider, updatePeriod, 0, this);
            Manager.RequestLocationUpdates(LocationManager.NetworkProvider, updatePeriod, 0, this);
        }

        public void Stop()
        {
            _started = false;
            _continuing = false;
            Manager.RemoveUpdates(this);
        }

        public void Continue()
        {
            _continuing = true;
            _continueStarted = Environment.TickCount;
            Manager.RemoveUpdates(this);
            // Period 0 and distance 0 ask for every GPS fix; the network provider stays off until
            // Start runs again.
            Manager.RequestLocationUpdates(LocationManager.GpsProvider, 0, 0, this);
        }

        public void ForceNextUpdate()
        {
            _forceNextUpdate = true;
        }

        public async Task<Xamarin.Essentials.Location> RefreshCurrentLocationAsync(bool highAccuracy)
        {
            var fix = new SingleFix();
            Manager.RequestSingleUpdate(highAccuracy ? LocationManager.GpsProvider : LocationManager.NetworkProvider, fix, null);
            LastKnownLocation = ToLocation(await fix.Task);
            return LastKnownLocation;
        }

        public Task<Xamarin.Essentials.Location> RefreshLastKnownLocationAsync()
        {
            // GPS is preferred over the network; if neither has a cached fix, the previous
            // LastKnownLocation is returned unchanged, null if none was ever kept.
            var last = Manager.GetLastKnownLocation(LocationManager.GpsProvider) ?? Manager.GetLastKnownLocation(LocationManager.NetworkProvider);
            if (last != null)
                LastKnownLocation = ToLocation(last);
            return Task.FromResult(LastKnownLocation);
        }

        /// <summary>
        /// Keeps an update once the period has passed since the last one kept, or at once after
        /// ForceNextUpdate and while continuing. Once Continue's time is up, updates go back to the
        /// period, or stop where they had not been started.
        /// </summary>
        public void OnLocationChanged(Location location)
        {
            // Example: Continue at tick 1000 and a fix at tick 62000, 61000 ms later, is past
            // ContinueTime, so updates are reset and this fix is still kept below.
            if (_continuing && _continueStarted.HasElapsed(ContinueTime))
            {
                // Start also turns continuing off; Stop drops the GPS subscription that Continue
                // made.
                if (_started)
                    Start(_updatePeriod);
                else
                    Stop();
            }
            else if (!_continuing && !_forceNextUpdate && LastKnownLocation != null && !_lastUpdate.HasElapsed(_updatePeriod))
                return;

            // Reached by every fix but a throttled one: with period 30000 and the last fix kept at
            // tick 10000, a fix at tick 25000 returns above, while a fix arriving with
            // LastKnownLocation still null is kept.
            _forceNextUpdate = false;
            _lastUpdate = Environment.TickCount;
            LastKnownLocation = ToLocation(location);
        }

        /// <summary>
        /// Location.Time is UTC milliseconds since the epoch; only position, time, accuracy and
        /// altitude are copied.
        /// </summary>
        private static Xamarin.Essentials.Location ToLocation(Location location)
            => new Xamarin.Essentials.Location(location.Latitude, location.Longitude, DateTimeOffset.FromUnixTimeMilliseconds(location.Time))
            {
                Accuracy = location.Accuracy,
                Altitude = location.Altitude,
            };

        /// <summary>
        /// Takes the one fix of a single update.
        /// </summary>
        private class SingleFix : Java.Lang.Object, ILocationListener
        {
            /// <summary>
            /// Asynchronous continuations keep the awaiting code off the listener's callback;
            /// TrySetResult lets only the first fix set the result.
            /// </summary>
            private readonly TaskCompletionSource<Location> _fix = new TaskCompletionSource<Location>(TaskCreationOptions.RunContinuationsAsynchronously);

            public Task<Location> Task => _fix.Task;

            public void OnLocationChanged(Location location) => _fix.TrySetResult(location);
        }
    }
}
