// Stand-in for the Android device that the app runs on: the state that a real device holds (its
// SDK level, Play services, network, system services, sensors, headsets, location fixes, logcat
// and broadcast receivers), set and read by the host's part (a test, the example).
using System.Collections.Generic;
using Android.Bluetooth;
using Android.Content;
using Android.Hardware;
using Android.Locations;
using Android.Media;

namespace Android.OS
{
    public static class DeviceState
    {
        static DeviceState()
        {
            Reset();
        }

        public static BuildVersionCodes SdkInt { get; set; }
        public static bool PlayServicesAvailable { get; set; }
        public static bool Online { get; set; }
        public static AudioManager Audio { get; set; }
        public static BluetoothManager Bluetooth { get; set; }
        /// <summary>
        /// Null on a device without a sensor service.
        /// </summary>
        public static SensorManager Sensors { get; set; }
        public static PowerManager Power { get; set; }
        public static LocationManager Location { get; set; }
        public static List<string> Logcat { get; set; }
        internal static List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> Receivers { get; set; }

        /// <summary>
        /// A new device: API 33 with Play services, online, a proximity sensor of range 5, no
        /// headset.
        /// </summary>
        public static void Reset()
        {
            SdkInt = (BuildVersionCodes)33;
            PlayServicesAvailable = true;
            Online = true;
            Audio = new AudioManager();
            Bluetooth = new BluetoothManager();
            Sensors = new SensorManager(new Sensor(SensorType.Proximity, 5f));
            Power = new PowerManager();
            Location = new LocationManager();
            Logcat = new List<string>();
            Receivers = new List<(BroadcastReceiver, IntentFilter, Context)>();
        }

        /// <summary>
        /// The system sends a broadcast to every receiver registered for its action.
        /// </summary>
        public static void Broadcast(Intent intent)
        {
            foreach (var (receiver, filter, context) in Receivers.ToArray())
            {
                if (filter.HasAction(intent.Action))
                    receiver.OnReceive(context, intent);
            }
        }
    }
}
