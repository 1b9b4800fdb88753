/*
 * Drives MainActivity through Android's create, start and resume callbacks with Instrumentation,
 * then checks what start-up leaves behind: the services resolvable through Xamarin.Forms'
 * DependencyService, push registration, headset detection, the proximity wake lock, the
 * keep-screen-on flag and location sync. Each test changes DeviceState settings before calling
 * Start, so that start-up sees them. Services are read back through DependencyService after Start.
 * Several tests pair pause and resume calls with broadcasts or sensor reports to check that the
 * activity follows the device only while it is resumed.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Hardware;
using Android.Media;
using Android.OS;
using Android.Views;
using CrossWebRtc;
using DalviTo;
using DalviTo.Droid;
using DalviTo.Droid.Services;
using DalviTo.Services;
using ME.Pushy.Sdk;
using SyneTec.Services;
using Xamarin.Forms;
using Xunit;
using HeadsetMode = SyneTec.Services.IProximityService.HeadsetMode;

namespace Tests
{
    /// <summary>
    /// MainActivity started as Android starts it, on a new stand-in device for each test.
    /// </summary>
    public class AndroidHeadTests
    {
        readonly Instrumentation android = new Instrumentation();

        /// <summary>
        /// xUnit builds a new instance for every test, so DeviceState.Reset runs before each one
        /// and every test starts from the device's default settings.
        /// </summary>
        public AndroidHeadTests() => DeviceState.Reset();

        /// <summary>
        /// The callbacks are called in Android's own order: create, start, resume. Push
        /// registration may finish after OnResume returns, so Start waits until a token is set or
        /// an error line (prefix "E/") reaches logcat, for at most 5000 ms. On timeout it returns
        /// anyway, and the test's own asserts then decide.
        /// </summary>
        MainActivity Start()
        {
            var activity = new MainActivity();
            android.CallActivityOnCreate(activity, null);
            android.CallActivityOnStart(activity);
            android.CallActivityOnResume(activity);
            if (Installation.NotificationsSupported)
                SpinWait.SpinUntil(() => Installation.Token != null || DeviceState.Logcat.Any(l => l.StartsWith("E/")), 5000);
            return activity;
        }

        static IDeviceInstallationService Installation => DependencyService.Resolve<IDeviceInstallationService>();
        static SyneTec.Services.IProximityService Proximity => DependencyService.Resolve<SyneTec.Services.IProximityService>();
        /// <summary>
        /// Single throws when the device holds no wake lock or more than one, so every use also
        /// checks that exactly one was created.
        /// </summary>
        static PowerManager.WakeLock WakeLock => DeviceState.Power.WakeLocks.Single();

        [Fact]
        public void Start_up_wires_the_services()
        {
            var activity = Start();

            Assert.IsType<DeviceInstallationService>(Installation);
            Assert.IsType<PermissionManager>(DependencyService.Resolve<IPermissionManager>());
            // Assert.Same, not IsType: the resolved location service must be the boot service's
            // shared SyncService instance.
            Assert.Same(AndroidBootService.SyncService, DependencyService.Resolve<ILocationSync>());
            Assert.Same(WebRtc.Instance, DependencyService.Resolve<IWebRtcService>());
            Assert.IsType<ProximityService>(Proximity);
            Assert.IsType<SleepModeHandler>(DependencyService.Resolve<ISleepModeHandler>());
            Assert.IsType<CloseApplication>(DependencyService.Resolve<ICloseApplication>());
            Assert.IsType<AndroidAnnounceService>(Announce.Instance);
            Assert.Equal(WakeLockFlags.ProximityScreenOff, WakeLock.Flags);
            Assert.Same(activity, Xamarin.Essentials.Platform.CurrentActivity);
            Assert.IsType<App>(Application.Current);
            // Expects DebugLog.Info to write an info line with the DalviTo tag whose text ends in
            // ": started".
            DebugLog.Info("started");
            Assert.Contains(DeviceState.Logcat, l => l.StartsWith("I/DalviTo: ") && l.EndsWith(": started"));
        }

        [Fact]
        public void A_new_activity_keeps_the_first_webrtc_service()
        {
            Start();
            var first = WebRtc.Instance;
            // A second MainActivity goes through start-up, and both the static instance and the
            // registered service must still be the first one.
            Start();
            Assert.Same(first, WebRtc.Instance);
            Assert.Same(first, DependencyService.Resolve<IWebRtcService>());
        }

        [Fact]
        public void Push_registration_keeps_the_token()
        {
            Start();
            // In the Pushy stub, ToggleFCM and Listen only set these flags, so this checks that
            // start-up called both, with FCM switched on.
            Assert.True(Pushy.FcmEnabled && Pushy.Listening);
            // The stub's Register returns the first 22 characters of a Guid in "N" form, which are
            // lowercase hex, hence the pattern.
            Assert.Matches("^[0-9a-f]{22}$", Installation.Token);
            Assert.Contains(DeviceState.Logcat, l => l.StartsWith("D/DalviTo: ") && l.EndsWith("InstanceID token: " + Installation.Token));
        }

        [Fact]
        public void A_failed_registration_is_logged_and_leaves_the_token_unset()
        {
            // With the device offline, the Pushy stub's Register throws Java.IO.IOException.
            // Start's wait then ends at the logged error line, and the token must stay null.
            DeviceState.Online = false;
            Start();
            Assert.Null(Installation.Token);
            Assert.Contains(DeviceState.Logcat, l => l.StartsWith("E/DalviTo: ") && l.Contains("Java.IO.IOException"));
        }

        [Fact]
        public void Without_play_services_nothing_registers()
        {
            DeviceState.PlayServicesAvailable = false;
            Start();
            // If NotificationsSupported is false, Start does not wait at all, so this pause gives
            // any registration started anyway 100 ms to appear before the check.
            Thread.Sleep(100);
            Assert.Null(Installation.Token);
        }

        /// <summary>
        /// Row 1 expects a connected headset profile to win over a wired output. Row 2 expects a
        /// USB headset output alone to count as wired. Row 3 expects a Bluetooth SCO output to give
        /// None while the profile is disconnected, so Bluetooth mode follows the adapter's headset
        /// state, not the output list.
        /// </summary>
        [Theory]
        [InlineData(ProfileState.Connected, AudioDeviceType.WiredHeadset, HeadsetMode.Bluetooth)]
        [InlineData(ProfileState.Disconnected, AudioDeviceType.UsbHeadset, HeadsetMode.Wired)]
        [InlineData(ProfileState.Disconnected, AudioDeviceType.BluetoothSco, HeadsetMode.None)]
        public void Resume_detects_the_headset_bluetooth_before_wired(ProfileState bluetooth, AudioDeviceType output, HeadsetMode expected)
        {
            DeviceState.Bluetooth.Adapter.HeadsetState = bluetooth;
            DeviceState.Audio.Outputs.Add(new AudioDeviceInfo(output));
            Start();
            Assert.Equal(expected, Proximity.Headset);
        }

        [Fact]
        public void Below_api_23_the_wired_flag_decides()
        {
            // LollipopMr1 is API 22. The wired output in the list must be ignored here, and
            // WiredHeadsetOn, read again on each resume, decides instead.
            DeviceState.SdkInt = BuildVersionCodes.LollipopMr1;
            DeviceState.Audio.Outputs.Add(new AudioDeviceInfo(AudioDeviceType.WiredHeadset));
            var activity = Start();
            Assert.Equal(HeadsetMode.None, Proximity.Headset);

            android.CallActivityOnPause(activity);
            DeviceState.Audio.WiredHeadsetOn = true;
            android.CallActivityOnResume(activity);
            Assert.Equal(HeadsetMode.Wired, Proximity.Headset);

            android.CallActivityOnPause(activity);
            DeviceState.Audio.WiredHeadsetOn = false;
            android.CallActivityOnResume(activity);
            Assert.Equal(HeadsetMode.None, Proximity.Headset);
        }

        /// <summary>
        /// For HEADSET_PLUG, state 1 is expected to mean plugged in and 0 unplugged. The two ACL
        /// rows both carry -1, so for them connect versus disconnect comes from the action alone.
        /// </summary>
        [Theory]
        [InlineData("android.intent.action.HEADSET_PLUG", 1, HeadsetMode.None, HeadsetMode.Wired)]
        [InlineData("android.intent.action.HEADSET_PLUG", 0, HeadsetMode.Wired, HeadsetMode.None)]
        [InlineData(BluetoothDevice.ActionAclConnected, -1, HeadsetMode.None, HeadsetMode.Bluetooth)]
        [InlineData(BluetoothDevice.ActionAclDisconnected, -1, HeadsetMode.Bluetooth, HeadsetMode.None)]
        public void The_receiver_follows_each_intent_until_pause(string action, int state, HeadsetMode before, HeadsetMode after)
        {
            var activity = Start();
            // Headset is forced to the opposite of the expected outcome, so a change is visible.
            // The callback must report the same new mode.
            Proximity.Headset = before;
            HeadsetMode? changed = null;
            Proximity.OnHeadsetChanged = mode => changed = mode;

            DeviceState.Broadcast(new Intent(action).PutExtra("state", state));
            Assert.Equal(after, Proximity.Headset);
            Assert.Equal(after, changed);

            android.CallActivityOnPause(activity);
            // After pause, the same broadcast must leave the mode as set, which checks that the
            // receiver no longer acts once the activity is paused.
            Proximity.Headset = before;
            DeviceState.Broadcast(new Intent(action).PutExtra("state", state));
            Assert.Equal(before, Proximity.Headset);
        }

        [Fact]
        public void Proximity_holds_the_wake_lock_while_covered()
        {
            var activity = Start();
            Proximity.Enabled = true;
            // A reading of 0f counts as covered and must take the wake lock; 5f must release it.
            DeviceState.Sensors.Report(SensorType.Proximity, 0f);
            Assert.True(WakeLock.IsHeld);
            DeviceState.Sensors.Report(SensorType.Proximity, 5f);
            Assert.False(WakeLock.IsHeld);

            DeviceState.Sensors.Report(SensorType.Proximity, 1f);
            // Whatever the 1f reading left, pausing must release the lock, and covered readings
            // while paused must not take it. After resume, a new covered reading takes it again.
            android.CallActivityOnPause(activity);
            Assert.False(WakeLock.IsHeld);
            DeviceState.Sensors.Report(SensorType.Proximity, 0f);
            Assert.False(WakeLock.IsHeld);
            android.CallActivityOnResume(activity);
            DeviceState.Sensors.Report(SensorType.Proximity, 0f);
            Assert.True(WakeLock.IsHeld);
        }

        [Fact]
        public void Disabled_proximity_releases_the_wake_lock()
        {
            Start();
            Proximity.Enabled = true;
            DeviceState.Sensors.Report(SensorType.Proximity, 0f);
            // Disabling while covered must release the lock, and a later covered reading must not
            // take it back.
            Proximity.Enabled = false;
            DeviceState.Sensors.Report(SensorType.Proximity, 0f);
            Assert.False(WakeLock.IsHeld);
        }

        [Fact]
        public void New_intent_keeps_the_boot_services_and_permission_results_go_on()
        {
            var activity = Start();
            var sync = AndroidBootService.SyncService;
            // A new intent must not replace the boot service's SyncService.
            android.CallActivityOnNewIntent(activity, new Intent("android.intent.action.MAIN"));
            Assert.Same(sync, AndroidBootService.SyncService);

            var granted = new[] { Permission.Granted };
            // Expects the activity to hand permission results on to Essentials. The Platform stub
            // records them, and Assert.Same checks that the grant array itself arrives.
            activity.OnRequestPermissionsResult(7, new[] { "android.permission.ACCESS_FINE_LOCATION" }, granted);
            Assert.Equal(7, Xamarin.Essentials.Platform.LastPermissionsResult.RequestCode);
            Assert.Same(granted, Xamarin.Essentials.Platform.LastPermissionsResult.GrantResults);
        }

        [Fact]
        public void Sleep_mode_blocking_keeps_the_screen_on()
        {
            var activity = Start();
            // Blocking sleep mode must set KeepScreenOn on the activity's window, and unblocking
            // must clear it.
            DependencyService.Resolve<ISleepModeHandler>().BlockSleepMode(true);
            Assert.True(activity.Window.Flags.HasFlag(WindowManagerFlags.KeepScreenOn));
            DependencyService.Resolve<ISleepModeHandler>().BlockSleepMode(false);
            Assert.False(activity.Window.Flags.HasFlag(WindowManagerFlags.KeepScreenOn));
        }

        /// <summary>
        /// Only the provider and latitude vary between fixes, so each report can be told apart by
        /// its latitude. Longitude is always 9.5, and the time is fixed.
        /// </summary>
        static Android.Locations.Location Fix(string provider, double latitude) =>
            new Android.Locations.Location(provider) { Latitude = latitude, Longitude = 9.5, Time = 1700000000000 };

        [Fact]
        public async Task Location_sync_follows_the_device()
        {
            Start();
            var sync = DependencyService.Resolve<ILocationSync>();
            sync.Start(60000);
            // After ForceNextUpdate, the gps fix at latitude 1 must be kept and the network fix at
            // 2 that follows must not replace it. A second ForceNextUpdate lets the network fix at
            // 3 through.
            sync.ForceNextUpdate();
            DeviceState.Location.Report(Fix("gps", 1));
            DeviceState.Location.Report(Fix("network", 2));
            Assert.Equal(1, sync.LastKnownLocation.Latitude);
            sync.ForceNextUpdate();
            DeviceState.Location.Report(Fix("network", 3));
            Assert.Equal(3, sync.LastKnownLocation.Latitude);

            // With true, the task must stay open through the network fix at 4 and complete with
            // the gps fix at 5.
            var current = sync.RefreshCurrentLocationAsync(true);
            DeviceState.Location.Report(Fix("network", 4));
            Assert.False(current.IsCompleted);
            DeviceState.Location.Report(Fix("gps", 5));
            Assert.Equal(5, (await current).Latitude);
            // Every fix has longitude 9.5, so this only checks that a last known location comes
            // back.
            Assert.Equal(9.5, (await sync.RefreshLastKnownLocationAsync()).Longitude);
        }

        [Fact]
        public void Stop_keeps_the_last_location()
        {
            Start();
            var sync = AndroidBootService.SyncService;
            // After Stop, the gps fix at latitude 7 must not replace the fix at 6 taken while
            // running.
            sync.Start(0);
            DeviceState.Location.Report(Fix("gps", 6));
            sync.Stop();
            DeviceState.Location.Report(Fix("gps", 7));
            Assert.Equal(6, sync.LastKnownLocation.Latitude);
        }
    }
}
