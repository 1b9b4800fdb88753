/*
 * Starts the Xamarin.Forms app on Android and ties device state to a shared IProximityService.
 * OnCreate registers platform services with DependencyService, starts push-notification
 * registration on a background task, sets up the proximity sensor and a screen-off wake lock, and
 * then loads App. While the activity is in the foreground, proximity readings acquire or release
 * that wake lock, and a broadcast receiver follows headset events. OnResume sets the service's
 * Headset mode from the current Bluetooth and wired state and registers the listeners; OnPause
 * releases the wake lock and unregisters both listeners.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Hardware;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Java.IO;
using ME.Pushy.Sdk;
using SyneTec.Services;
using DalviTo.Droid.Services;
using DalviTo.Services;
using CrossWebRtc;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using IProximityService = SyneTec.Services.IProximityService;

namespace DalviTo.Droid
{
    [Activity(Label = "DalviTo", Icon = "@mipmap/icon", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : FormsAppCompatActivity, ISensorEventListener2, ISensorEventListener
    {
        private SensorManager                 mSensorManager;
        private Android.Hardware.Sensor    mProximity;
        private Android.OS.PowerManager   powerManager;
        private Android.OS.PowerManager.WakeLock wakeLock;
        private IDeviceInstallationService _deviceInstallationService;

        private HeadsetReceiver headsetReceiver;
        /// <summary>
        /// Below API 23 this reads the AudioManager's WiredHeadsetOn flag. From API 23 on, it scans
        /// the output devices and reports true on the first wired or USB headset. An empty device
        /// list returns false.
        /// </summary>
        bool IsWiredHeadsetOn()
        {
            AudioManager audioManager = (AudioManager)GetSystemService (Context.AudioService);

            if (audioManager == null)
                return false;

            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
                return audioManager.WiredHeadsetOn;

            AudioDeviceInfo[] devices = audioManager.GetDevices (GetDevicesTargets.Outputs);

            foreach (var d in devices)
            {
                if(d.Type == AudioDeviceType.WiredHeadset || d.Type == AudioDeviceType.UsbHeadset)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Each call creates a new receiver for headset-plug and Bluetooth ACL connect and
        /// disconnect broadcasts, so it must be paired with UnregisterHeadsetReceiver before it
        /// runs again.
        /// </summary>
        private void RegisterHeadsetReceiver()
        {
            headsetReceiver = new HeadsetReceiver();
            IntentFilter filter = new IntentFilter();
            filter.AddAction("android.intent.action.HEADSET_PLUG");
            filter.AddAction( BluetoothDevice.ActionAclConnected );
            filter.AddAction( BluetoothDevice.ActionAclDisconnected );
            filter.AddAction(BluetoothDevice.ActionAclDisconnectRequested);
            RegisterReceiver(headsetReceiver, filter);
            // Resolve can return null when no IProximityService is registered. In that case the
            // receiver is registered but no initial Headset mode is set.
            var service = DependencyService.Resolve<IProximityService>();
            if (service != null )
            {
                BluetoothManager bluetoothManager = GetSystemService (Context.BluetoothService) as BluetoothManager;
                var adapter = bluetoothManager.Adapter;
                // A connected Bluetooth headset takes precedence, and the return skips the wired
                // check. If neither is found, Headset is reset to None, since a headset removed
                // while paused sent no broadcast to the receiver.
                if (adapter != null && adapter.GetProfileConnectionState(ProfileType.Headset) == ProfileState.Connected)
                {
                    service.Headset = IProximityService.HeadsetMode.Bluetooth;
                    return;
                }
                if(IsWiredHeadsetOn())
                {
                    service.Headset = IProximityService.HeadsetMode.Wired;
                }
                else
                {
                    service.Headset = IProximityService.HeadsetMode.None;
                }
            }
        }

        private void UnregisterHeadsetReceiver()
        {
            // Removes the receiver instance created by the latest RegisterHeadsetReceiver call.
            UnregisterReceiver(headsetReceiver);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            DebugLog.Init(new AndroidDebugLog());
            // The installation service is registered before base.OnCreate, so it is already
            // resolvable while the platform and Forms start up.
            _deviceInstallationService = new DeviceInstallationService(this);
            DependencyService.RegisterSingleton<IDeviceInstallationService>(_deviceInstallationService);
            DependencyService.RegisterSingleton<IPermissionManager>(new PermissionManager(this));
            if (_deviceInstallationService.NotificationsSupported)
            {
                // Registration runs off the UI thread. Any exception is only logged, which leaves
                // Token at whatever value it held before.
                Task.Run(() =>
                 {
                     try
                     {
                         Pushy.ToggleFCM(true, this);
                         // Register the device for notifications
                         string deviceToken = Pushy.Register(this);



                         // Log it for debugging purposes
                         _deviceInstallationService.Token = deviceToken;
                         DebugLog.Debug("InstanceID token: " + _deviceInstallationService.Token);
                     }
                     catch (Exception exc)
                     {
                         DebugLog.Error(exc);
                     }
                 });
            }

            // Listen is called even when NotificationsSupported is false.
            Pushy.Listen(this);

            base.OnCreate(savedInstanceState);

            // Xamarin.Essentials is initialised before Forms, and both run after base.OnCreate.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);


            AndroidBootService.Init(this);
            DependencyService.RegisterSingleton<ILocationSync>(AndroidBootService.SyncService);

            Announce.Instance = new AndroidAnnounceService(this);

            // An existing WebRtc.Instance is kept when the activity is created again, so only the
            // first creation builds the service. It is still registered again each time.
            if (WebRtc.Instance == null)
                WebRtc.Instance = new CrossWebRtc.Android.WebRtcService(this);
            DependencyService.RegisterSingleton<CrossWebRtc.IWebRtcService>(WebRtc.Instance);
            
            mSensorManager = GetSystemService(Context.SensorService) as SensorManager;
            if (mSensorManager != null)
            {
                mProximity = mSensorManager.GetDefaultSensor(Android.Hardware.SensorType.Proximity);

                powerManager = (Android.OS.PowerManager)GetSystemService(Context.PowerService);
                // While held, a ProximityScreenOff wake lock turns the screen off when the
                // proximity sensor reports an object nearby.
                wakeLock = powerManager.NewWakeLock(Android.OS.WakeLockFlags.ProximityScreenOff,"MFECALL");
            }

            
            // These singletons are registered before LoadApplication, so App can resolve them as
            // it starts.
            DependencyService.RegisterSingleton<IProximityService>(new ProximityService());
            DependencyService.RegisterSingleton<ISleepModeHandler>(new SleepModeHandler(this));
            DependencyService.RegisterSingleton<ICloseApplication>(new CloseApplication(this));
            LoadApplication(new App());

        }

    #region PauseResume
        protected override void OnResume()
        {
            base.OnResume();

            RegisterHeadsetReceiver();
            // Registering here and unregistering in OnPause means sensor events arrive only while
            // the activity is in the foreground.
            mSensorManager.RegisterListener(this, mProximity, SensorDelay.Normal);
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Releasing here keeps a paused activity from leaving the screen off.
            if (wakeLock.IsHeld)
                wakeLock.Release();
            // OnResume registers the listener again, so no reading reaches the wake lock while
            // the activity is in the background.
            mSensorManager.UnregisterListener(this);
            UnregisterHeadsetReceiver();
        }
    #endregion

    protected override void OnNewIntent(Intent intent)
    {
        base.OnNewIntent(intent);
        // A new intent delivered to the running activity starts the boot service's initialisation
        // again with this activity.
        AndroidBootService.Init(this);
    }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Forwarding the results lets permission requests made through Xamarin.Essentials
            // complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Left empty; the ISensorEventListener2 interface requires it.
        /// </summary>
        public void OnFlushCompleted(Android.Hardware.Sensor sensor)
        {
           
        }

        /// <summary>
        /// Left empty; accuracy changes have no effect on the wake lock.
        /// </summary>
        public void OnAccuracyChanged(Android.Hardware.Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
        {
            
        }

        public void OnSensorChanged(SensorEvent e)
        {
            // A missing service counts as disabled.
            bool useProximity = DependencyService.Resolve<IProximityService>()?.Enabled ?? false;
            if (useProximity)
            {
                // Only the first value is used. With a MaximumRange of 5.0, a reading of 0 counts
                // as covered and acquires the lock, while a reading of 5.0 counts as uncovered and
                // releases it.
                bool covered = e.Values.First() < mProximity.MaximumRange;
                if (covered)
                {
                    // Android wake locks are reference-counted by default, so the IsHeld checks
                    // keep at most one acquire outstanding and a single release is enough to free
                    // the lock.
                    if (!wakeLock.IsHeld)
                        wakeLock.Acquire();
                }
                else
                {
                    if (wakeLock.IsHeld)
                        wakeLock.Release();
                }
            }
            else
            {
                // Disabling the service while the lock is held releases it on the next sensor
                // event.
                if (wakeLock.IsHeld)
                    wakeLock.Release();
            }
        }
    }
}
