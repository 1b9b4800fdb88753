using Android.Content;
using SyneTec.Services;

namespace DalviTo.Droid.Services
{
    /// <summary>
    /// Starts the app's Android services. Init may be called again (a new intent does); the
    /// services made by the first call are kept.
    /// </summary>
    public static class AndroidBootService
    {
        /// <summary>
        /// The one Android ILocationSync; null until Init.
        /// </summary>
        public static ILocationSync SyncService { get; private set; }

        public static void Init(Context context)
        {
            if (SyncService == null)
                SyncService = new AndroidLocationSync(context);
        }
    }
}
