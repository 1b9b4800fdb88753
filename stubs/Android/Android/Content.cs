// Stand-in for Android.Content and Android.Content.PM in Xamarin.Android: contexts, intents and
// broadcast receivers, over the stand-in device of Android.OS.DeviceState.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string AudioService = "audio";
        public const string BluetoothService = "bluetooth";
        public const string LocationService = "location";
        public const string PowerService = "power";
        public const string SensorService = "sensor";

        public object GetSystemService(string name)
        {
            switch (name)
            {
                case AudioService: return DeviceState.Audio;
                case BluetoothService: return DeviceState.Bluetooth;
                case LocationService: return DeviceState.Location;
                case PowerService: return DeviceState.Power;
                case SensorService: return DeviceState.Sensors;
                default: return null;
            }
        }

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            DeviceState.Receivers.Add((receiver, filter, this));
            // Always null here; on Android RegisterReceiver returns the last sticky broadcast
            // matching the filter, or null if there is none.
            return null;
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            // An unknown receiver throws System.ArgumentException here, where Android throws
            // Java.Lang.IllegalArgumentException.
            if (DeviceState.Receivers.RemoveAll(r => r.Receiver == receiver) == 0)
                throw new ArgumentException("Receiver not registered: " + receiver);
        }

        public void SendBroadcast(Intent intent) => DeviceState.Broadcast(intent);
    }

    public class Intent : Java.Lang.Object
    {
        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; }

        public Intent PutExtra(string name, int value)
        {
            extras[name] = value;
            return this;
        }

        public int GetIntExtra(string name, int defaultValue) =>
            extras.TryGetValue(name, out var value) ? (int)value : defaultValue;
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();

        public void AddAction(string action) => actions.Add(action);

        public bool HasAction(string action) => actions.Contains(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }
}
