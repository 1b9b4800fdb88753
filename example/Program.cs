using System;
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
    }
}
