/*
 * Android's ICloseApplication, made on the Activity it keeps for its lifetime.
 */
using Android.App;
using DalviTo.Services;

namespace DalviTo.Droid.Services
{
    public class CloseApplication : ICloseApplication
    {
        private readonly Activity _activity;

        public CloseApplication(Activity activity)
        {
            _activity = activity;
        }
    }
}
