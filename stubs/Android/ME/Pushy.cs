// Stand-in for the Pushy push notification SDK (ME.Pushy.Sdk): registration gives a fresh device
// token while the stand-in device is online, and fails as the SDK does when it is not.
using System;
using Android.Content;
using Android.OS;

namespace ME.Pushy.Sdk
{
    public static class Pushy
    {
        public static bool FcmEnabled { get; private set; }
        public static bool Listening { get; private set; }

        public static void ToggleFCM(bool value, Context context) => FcmEnabled = value;

        public static string Register(Context context)
        {
            if (!DeviceState.Online)
                throw new Java.IO.IOException("Unable to resolve host: the device is offline");
            return Guid.NewGuid().ToString("N").Substring(0, 22);
        }

        public static void Listen(Context context) => Listening = true;
    }
}
