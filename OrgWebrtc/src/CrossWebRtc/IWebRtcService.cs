namespace CrossWebRtc
{
    /// <summary>
    /// The platform's WebRTC service, shared code's way into org.webrtc.
    /// </summary>
    public interface IWebRtcService
    {
    }
}
