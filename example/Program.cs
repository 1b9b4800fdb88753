using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;
using Org.Webrtc;
using SyneTec.Services;

namespace Example
{
    /// <summary>
    /// The README's example: a few lines for each library.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Settings();
            Webrtc();
        }

        /// <summary>
        /// 003: saves a setting of each type through LocalSettings and prints what it reads back.
        /// </summary>
        static void Settings()
        {
            var settings = new LocalSettings();
            settings.SaveSetting("example.ringCount", 3);
            settings.SaveSetting("example.lastCall", DateTime.UtcNow.Ticks);
            settings.SaveSetting("example.proximity", true);
            settings.SaveSetting("example.name", "Kitchen tablet");
            settings.SaveSetting("example.volume", 0.75f);

            Console.WriteLine($"int    example.ringCount = {settings.LoadSettingInt("example.ringCount", 0)}");
            Console.WriteLine($"long   example.lastCall  = {settings.LoadSettingLong("example.lastCall", 0)}");
            Console.WriteLine($"bool   example.proximity = {settings.LoadSettingBool("example.proximity", false)}");
            Console.WriteLine($"string example.name      = {settings.LoadSettingString("example.name", "")}");
            Console.WriteLine($"float  example.volume    = {settings.LoadSettingFloat("example.volume", 0)}");
        }

        /// <summary>
        /// 004: makes a CodecCapability and prints its fields, then reads an RtpCapabilities that
        /// the Java side (here the stand-in's) hands over.
        /// </summary>
        static void Webrtc()
        {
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
            var capabilities = Java.Lang.Object.GetObject<RtpCapabilities>(handle, JniHandleOwnership.TransferLocalRef);
            foreach (RtpCapabilities.CodecCapability codec in capabilities.Codecs)
                Console.WriteLine($"capabilities codec: {codec.Name} ({codec.Kind})");
            foreach (var header in capabilities.HeaderExtensions)
                Console.WriteLine($"capabilities header extension: {header.Uri}, id {header.PreferredId}, encrypted {header.PreferredEncrypted}");
        }
    }
}
