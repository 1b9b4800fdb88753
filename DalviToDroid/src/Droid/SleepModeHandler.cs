/*
 * Android's sleep-mode handler, which toggles one window flag on the activity it was made with.
 */
using Android.App;
using Android.Views;
using SyneTec.Services;

namespace DalviTo.Droid.Services
{
    /// <summary>
    /// Keeps the activity's screen on through its window's KeepScreenOn flag.
    /// </summary>
    public class SleepModeHandler : ISleepModeHandler
    {
        private readonly Activity _activity;

        public SleepModeHandler(Activity activity)
        {
            _activity = activity;
        }

        /// <summary>
        /// True adds KeepScreenOn and false clears it; the flag is set outright, so repeating a
        /// call with the same value changes nothing.
        /// </summary>
        public void BlockSleepMode(bool blockSleepMode)
        {
            if (blockSleepMode)
                _activity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
            else
                _activity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
        }
    }
}
