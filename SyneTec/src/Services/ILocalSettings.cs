/*
 * Saves and loads named settings as int, long, bool, string or float. Each load takes a default
 * that it can return in place of a stored value.
 */
namespace SyneTec.Services
{
    public interface ILocalSettings
    {
        void SaveSetting(string name, int Value);
        void SaveSetting(string name, long Value);
        void SaveSetting(string name, bool Value);
        void SaveSetting(string name, string Value);
        void SaveSetting(string name, float Value);

        /// <summary>
        /// In LocalSettings, the default is returned for a missing name, a stored text that does
        /// not parse, or any error.
        /// </summary>
        int LoadSettingInt(string name, int defaultValue);
        bool LoadSettingBool(string name, bool defaultValue);
        long LoadSettingLong(string name, long defaultValue);
        string LoadSettingString(string name, string defaultValue);
        float LoadSettingFloat(string name, float defaultValue);
    }
}
