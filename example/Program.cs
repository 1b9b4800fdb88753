/*
 * Runs the example's demos and prints each result to the console. Main takes one path only: the
 * web API client against a live service, or the settings, WebRTC and app lifecycle demos in that
 * order. The lifecycle demo reads its services through DependencyService only after the lifecycle
 * calls, and works the device through the static state in DeviceState, which lasts the whole
 * process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Hardware;
using Android.OS;
using Android.Runtime;
using DalviTo.Droid;
using DalviTo.Services;
using Java.Interop;
using Org.Webrtc;
using SyneTec.Services;
using SyvoVo;
using Xamarin.Forms;

namespace Example
{
    /// <summary>
    /// The README's example: a few lines for each library. Given the web service's URL and API
    /// key, it drives the web API client against that service instead.
    /// </summary>
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            // Exactly two arguments, URL then API key, select the client; any other count runs the
            // three local demos and never contacts the service.
            if (args.Length == 2)
            {
                await Client(args[0], args[1]);
                return;
            }
            Settings();
            Webrtc();
            StartApp();
        }

        /// <summary>
        /// SyvoVo: the version check, a device registration with a seeded phone and code, a
        /// setting saved and read back, the call history, and a five-character invite code,
        /// refused.
        /// </summary>
        static async Task Client(string url, string apiKey)
        {
            var api = new TORTELIOClientWebAPI(url, apiKey);
            // The two calls are awaited one after the other while the string is built; a false
            // version check prints "too new".
            Console.WriteLine($"API version check: {(await api.checkApiVersion() ? "supported" : "too new")}, STUN servers {await api.getStunServers()}");

            // Format "N" gives 32 hex digits without hyphens; a new GUID each run means each run
            // registers under a fresh device token, which the later calls reuse.
            string deviceToken = Guid.NewGuid().ToString("N");
            User? user = await api.registerDeviceAsync("+15550100", "ab12cd", 0, "push-key", "voip-key", deviceToken);
            // user may be null, and the null-conditional reads then print empty fields instead of
            // throwing.
            Console.WriteLine($"registered this device for user {user?.Id}: {user?.firstName} {user?.lastName}, {user?.email}");

            // Written under this device's token, after which the full list of its settings is read
            // back and printed.
            await api.saveSettingAsync(deviceToken, "ringVolume", "4");
            foreach (var setting in await api.getSettingsAsync(deviceToken))
                Console.WriteLine($"setting {setting.name} = {setting.value}");

            var (total, calls) = await api.getCallHistory(deviceToken, 1, 10);
            Console.WriteLine($"call history: {total} calls");
            // Answered calls name the provider; otherwise cancelledByCaller picks "cancelled" over
            // "not answered", and "u" prints the time as yyyy-MM-dd HH:mm:ssZ.
            foreach (var call in calls)
                Console.WriteLine($"  {call.callTime:u} {(call.answeredBy is Provider p ? "answered by " + p.firstName : call.cancelledByCaller ? "cancelled" : "not answered")}");

            Console.WriteLine($"invite code \"QW12E\": {(await api.verifyInvite("QW12E") ? "accepted" : "refused")}");
        }

        /// <summary>
        /// SyneTec: saves a setting of each type through LocalSettings and prints what it reads
        /// back.
        /// </summary>
        static void Settings()
        {
            var settings = new LocalSettings();
            settings.SaveSetting("example.ringCount", 3);
            settings.SaveSetting("example.lastCall", DateTime.UtcNow.Ticks);
            settings.SaveSetting("example.proximity", true);
            settings.SaveSetting("example.name", "Kitchen tablet");
            settings.SaveSetting("example.volume", 0.75f);

            // Each key is read back with the loader for the type it was saved with; Ticks above
            // needs the long pair, since it does not fit an int.
            Console.WriteLine($"int    example.ringCount = {settings.LoadSettingInt("example.ringCount", 0)}");
            Console.WriteLine($"long   example.lastCall  = {settings.LoadSettingLong("example.lastCall", 0)}");
            Console.WriteLine($"bool   example.proximity = {settings.LoadSettingBool("example.proximity", false)}");
            Console.WriteLine($"string example.name      = {settings.LoadSettingString("example.name", "")}");
            Console.WriteLine($"float  example.volume    = {settings.LoadSettingFloat("example.volume", 0)}");
        }

        /// <summary>
        /// OrgWebrtc: makes a CodecCapability and prints its fields, then reads an RtpCapabilities
        /// that the Java side (here the stand-in's) hands over.
        /// </summary>
        static void Webrtc()
        {
            // ClockRate and NumChannels are boxed Java Integers, which is why the print calls
            // IntValue(); Kind reads the Java enum constant through JNI.
            var opus = new RtpCapabilities.CodecCapability
            {
                ClockRate = new Java.Lang.Integer(48000),
                Kind = MediaStreamTrack.MediaType.MediaTypeAudio,
                MimeType = "audio/opus",
                Name = "opus",
                NumChannels = new Java.Lang.Integer(2),
                Parameters = new Dictionary<string, string> { ["minptime"] = "10" },
                PreferredPayloadType = 111,
            };
            Console.WriteLine($"codec {opus.Name}: {opus.MimeType}, {opus.Kind}, {opus.ClockRate.IntValue()} Hz, {opus.NumChannels.IntValue()} channels, payload {opus.PreferredPayloadType}, minptime={opus.Parameters["minptime"]}");

            var extension = JavaSide.NewObject("org/webrtc/RtpCapabilities$HeaderExtensionCapability", new Dictionary<string, object>
            {
                ["uri"] = "http://www.webrtc.org/experiments/rtp-hdrext/abs-send-time",
                ["preferredId"] = 3,
                ["preferredEncrypted"] = false,
            });
            var handle = JavaSide.NewObject("org/webrtc/RtpCapabilities", new Dictionary<string, object>
            {
                ["codecs"] = new List<object> { opus },
                ["headerExtensions"] = new List<object> { JavaSide.Resolve(extension) },
            });
            // GetObject takes over the handle's local reference, so handle is not used again after
            // this line.
            var capabilities = Java.Lang.Object.GetObject<RtpCapabilities>(handle, JniHandleOwnership.TransferLocalRef);
            // The typed loop variable casts each element of Codecs; an element of another type
            // would throw InvalidCastException.
            foreach (RtpCapabilities.CodecCapability codec in capabilities.Codecs)
                Console.WriteLine($"capabilities codec: {codec.Name} ({codec.Kind})");
            foreach (var header in capabilities.HeaderExtensions)
                Console.WriteLine($"capabilities header extension: {header.Uri}, id {header.PreferredId}, encrypted {header.PreferredEncrypted}");
        }

        /// <summary>
        /// DalviToDroid: plays Android's part for MainActivity on the stand-in device, and prints
        /// what each step did.
        /// </summary>
        static void StartApp()
        {
            // The lifecycle runs in Android's order, create, start, resume, with pause coming at
            // the end.
            var android = new Instrumentation();
            var activity = new MainActivity();
            android.CallActivityOnCreate(activity, null);
            android.CallActivityOnStart(activity);
            android.CallActivityOnResume(activity);
            var installation = DependencyService.Resolve<IDeviceInstallationService>();
            // Waits up to 5000 ms for a token; on timeout SpinUntil just returns false, and the
            // line below prints an empty token.
            SpinWait.SpinUntil(() => installation.Token != null, 5000);
            Console.WriteLine($"OnCreate, OnStart, OnResume: push token {installation.Token}");

            var proximity = DependencyService.Resolve<IProximityService>();
            // Single() throws unless exactly one wake lock exists once the activity has resumed.
            var wakeLock = DeviceState.Power.WakeLocks.Single();
            proximity.Enabled = true;
            // Report calls every listener registered for the proximity sensor; 0 is the near end,
            // and 5 is the maximum range Reset gave that sensor.
            DeviceState.Sensors.Report(SensorType.Proximity, 0f);
            Console.WriteLine($"near reading: wake lock held {wakeLock.IsHeld}");
            DeviceState.Sensors.Report(SensorType.Proximity, 5f);
            Console.WriteLine($"far reading: wake lock held {wakeLock.IsHeld}");

            // Broadcast reaches each receiver whose filter has HEADSET_PLUG; a HeadsetReceiver
            // maps state 1 to Wired and state 0 to None.
            DeviceState.Broadcast(new Intent("android.intent.action.HEADSET_PLUG").PutExtra("state", 1));
            Console.WriteLine($"headset plugged: headset {proximity.Headset}");
            DeviceState.Broadcast(new Intent("android.intent.action.HEADSET_PLUG").PutExtra("state", 0));
            Console.WriteLine($"headset unplugged: headset {proximity.Headset}");

            // A near reading just before OnPause, so the next line shows the wake lock after
            // pausing with the sensor near.
            DeviceState.Sensors.Report(SensorType.Proximity, 0f);
            android.CallActivityOnPause(activity);
            Console.WriteLine($"OnPause: wake lock held {wakeLock.IsHeld}");
            // The device log's lines gathered during the run are printed last.
            foreach (var line in DeviceState.Logcat)
                Console.WriteLine("logcat " + line);
        }
    }
}
