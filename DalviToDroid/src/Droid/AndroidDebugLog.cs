using Android.Util;
using SyneTec.Services;

namespace DalviTo.Droid.Services
{
    /// <summary>
    /// Writes DebugLog's messages to Android's log under the app's tag.
    /// </summary>
    public class AndroidDebugLog : IDebugLog
    {
        private const string Tag = "DalviTo";

        public void Debug(string output) => Log.Debug(Tag, output);

        public void Error(string output) => Log.Error(Tag, output);

        public void Info(string output) => Log.Info(Tag, output);

        public void Warn(string output) => Log.Warn(Tag, output);
    }
}
