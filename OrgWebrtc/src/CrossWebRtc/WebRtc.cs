namespace CrossWebRtc
{
    /// <summary>
    /// Holds the one WebRTC service of the process; the platform head sets it at start-up.
    /// </summary>
    public static class WebRtc
    {
        public static IWebRtcService Instance { get; set; }
    }
}
