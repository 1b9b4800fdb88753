/*
 * Android's subclass of Announce, made on an Android Context that it keeps for its lifetime.
 */
using Android.Content;
using DalviTo.Services;

namespace DalviTo.Droid.Services
{
    public class AndroidAnnounceService : Announce
    {
        private readonly Context _context;

        public AndroidAnnounceService(Context context)
        {
            _context = context;
        }
    }
}
