namespace CrossWebRtc.Android
{
    /// <summary>
    /// The Android WebRTC service, made on the app's context.
    /// </summary>
    public class WebRtcService : IWebRtcService
    {
        private readonly global::Android.Content.Context _context;

        public WebRtcService(global::Android.Content.Context context)
        {
            _context = context;
        }
    }
}
