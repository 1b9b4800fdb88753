// Stand-in for Android.OS, Android.Util, Android.Locations, Android.Widget and Google Play
// services' availability check in Xamarin.Android: build level, wake locks, logcat and the
// location service, over the stand-in device of Android.OS.DeviceState.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public class Looper : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        LollipopMr1 = 22,
        M = 23,
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => DeviceState.SdkInt;
        }
    }

    [Flags]
    public enum WakeLockFlags
    {
        ProximityScreenOff = 0x20,
    }

    public class PowerManager : Java.Lang.Object
    {
        public List<WakeLock> WakeLocks { get; } = new List<WakeLock>();

        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag)
        {
            var wakeLock = new WakeLock(levelAndFlags, tag);
            WakeLocks.Add(wakeLock);
            return wakeLock;
        }

        public class WakeLock : Java.Lang.Object
        {
            internal WakeLock(WakeLockFlags flags, string tag)
            {
                Flags = flags;
                Tag = tag;
            }

            public WakeLockFlags Flags { get; }
            public string Tag { get; }
            public bool IsHeld { get; private set; }

            /// <summary>
            /// Acquire only sets a flag, so one Release frees a lock acquired twice, whereas
            /// Android's wake locks count acquisitions by default.
            /// </summary>
            public void Acquire() => IsHeld = true;

            public void Release()
            {
                if (!IsHeld)
                    throw new InvalidOperationException("WakeLock under-locked " + Tag);
                IsHeld = false;
            }
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);

        /// <summary>
        /// Lines go to DeviceState.Logcat as priority/tag: message, and the count returned is the
        /// message length alone, whereas Android returns the bytes written.
        /// </summary>
        static int Write(string priority, string tag, string msg)
        {
            lock (DeviceState.Logcat)
                DeviceState.Logcat.Add($"{priority}/{tag}: {msg}");
            return msg.Length;
        }
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider)
        {
            Provider = provider;
        }

        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public float Accuracy { get; set; }
        public long Time { get; set; }
    }

    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);
    }

    /// <summary>
    /// Delivers each fix that the host reports to the listeners of its provider; like a device, it
    /// takes minTime only as a hint.
    /// </summary>
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        readonly List<(string Provider, ILocationListener Listener, bool Once)> requests = new List<(string, ILocationListener, bool)>();
        readonly Dictionary<string, Location> lastKnown = new Dictionary<string, Location>();

        /// <summary>
        /// minDistanceM is ignored as well, so each fix of the provider reaches the listener
        /// however little it moved, unlike Android.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, ILocationListener listener)
        {
            lock (requests)
                requests.Add((provider, listener, false));
        }

        /// <summary>
        /// The looper is ignored: the listener runs on the thread that calls Report, not on the
        /// looper's thread as on Android.
        /// </summary>
        public void RequestSingleUpdate(string provider, ILocationListener listener, Looper looper)
        {
            lock (requests)
                requests.Add((provider, listener, true));
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            lock (requests)
                requests.RemoveAll(r => r.Listener == listener);
        }

        public Location GetLastKnownLocation(string provider) => lastKnown.GetValueOrDefault(provider);

        /// <summary>
        /// The device's provider gets a fix.
        /// </summary>
        public void Report(Location fix)
        {
            (string, ILocationListener Listener, bool)[] listeners;
            lock (requests)
            {
                lastKnown[fix.Provider] = fix;
                listeners = requests.FindAll(r => r.Provider == fix.Provider).ToArray();
                requests.RemoveAll(r => r.Provider == fix.Provider && r.Once);
            }
            foreach (var request in listeners)
                request.Listener.OnLocationChanged(fix);
        }
    }
}

namespace Android.Widget
{
    public class Toast : Java.Lang.Object
    {
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context) =>
            DeviceState.PlayServicesAvailable ? ConnectionResult.Success : ConnectionResult.ServiceMissing;
    }
}
