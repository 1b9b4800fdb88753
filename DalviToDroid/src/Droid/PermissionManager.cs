/*
 * Android's IPermissionManager, made on the Activity that it keeps in a read-only field.
 */
using Android.App;
using DalviTo.Services;

namespace DalviTo.Droid.Services
{
    public class PermissionManager : IPermissionManager
    {
        private readonly Activity _activity;

        public PermissionManager(Activity activity)
        {
            _activity = activity;
        }
    }
}
