/*
 * Checks the C# wrappers of org.webrtc's RtpCapabilities on the Java bridge the tests run against.
 * The first test sets each CodecCapability property and reads it back. The second test builds
 * Java-side objects with JavaSide.NewObject, wraps the handle with GetObject and reads codecs and
 * header extensions through the wrapper. It then replaces the codec list.
 */
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;
using Org.Webrtc;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The org.webrtc binding's own code on the Java bridge stand-in.
    /// </summary>
    public class WebrtcBindingTests
    {
        [Fact]
        public void Codec_capability_fields_read_back()
        {
            // Integer-typed fields take Java.Lang.Integer boxes and are read back with IntValue.
            var codec = new RtpCapabilities.CodecCapability
            {
                ClockRate = new Java.Lang.Integer(48000),
                Kind = MediaStreamTrack.MediaType.MediaTypeAudio,
                MimeType = "audio/opus",
                Name = "opus",
                NumChannels = new Java.Lang.Integer(2),
                Parameters = new Dictionary<string, string> { ["useinbandfec"] = "1" },
                PreferredPayloadType = 111,
            };

            Assert.Equal(48000, codec.ClockRate.IntValue());
            // Kind must come back as the very same MediaType object, so Same and NotSame check
            // identity. ToString gives the Java constant name.
            Assert.Same(MediaStreamTrack.MediaType.MediaTypeAudio, codec.Kind);
            Assert.NotSame(MediaStreamTrack.MediaType.MediaTypeVideo, codec.Kind);
            Assert.Equal("MEDIA_TYPE_AUDIO", codec.Kind.ToString());
            Assert.Equal("audio/opus", codec.MimeType);
            Assert.Equal("opus", codec.Name);
            Assert.Equal(2, codec.NumChannels.IntValue());
            Assert.Equal("1", codec.Parameters["useinbandfec"]);
            Assert.Equal(111, codec.PreferredPayloadType);
            // Setting null must clear the field rather than keep the old name.
            codec.Name = null;
            Assert.Null(codec.Name);
        }

        [Fact]
        public void Rtp_capabilities_from_the_java_side_give_codecs_and_header_extensions()
        {
            var codec = new RtpCapabilities.CodecCapability { Name = "VP8", Kind = MediaStreamTrack.MediaType.MediaTypeVideo };
            // Fields are given by their Java names in a map. The header extension is created first
            // so that it can be placed in the capabilities' list.
            var extension = JavaSide.NewObject("org/webrtc/RtpCapabilities$HeaderExtensionCapability", new Dictionary<string, object>
            {
                ["uri"] = "urn:ietf:params:rtp-hdrext:toffset",
                ["preferredId"] = 2,
                ["preferredEncrypted"] = true,
            });
            var handle = JavaSide.NewObject("org/webrtc/RtpCapabilities", new Dictionary<string, object>
            {
                ["codecs"] = new List<object> { codec },
                ["headerExtensions"] = new List<object> { JavaSide.Resolve(extension) },
            });

            // TransferLocalRef hands the local JNI reference over to the wrapper, which then owns
            // it.
            var capabilities = Java.Lang.Object.GetObject<RtpCapabilities>(handle, JniHandleOwnership.TransferLocalRef);

            // Each codec element must come back typed as CodecCapability, with the name and Kind
            // it was given.
            var received = Assert.IsType<RtpCapabilities.CodecCapability>(Assert.Single(capabilities.Codecs));
            Assert.Equal("VP8", received.Name);
            Assert.Same(MediaStreamTrack.MediaType.MediaTypeVideo, received.Kind);
            var header = Assert.Single(capabilities.HeaderExtensions);
            Assert.Equal("urn:ietf:params:rtp-hdrext:toffset", header.Uri);
            Assert.Equal(2, header.PreferredId);
            Assert.True(header.PreferredEncrypted);

            // Assigning a new list replaces the codecs on the Java object. The second element is
            // read back to confirm that the write took effect.
            capabilities.Codecs = new List<RtpCapabilities.CodecCapability> { codec, new RtpCapabilities.CodecCapability { Name = "H264" } };
            Assert.Equal("H264", ((RtpCapabilities.CodecCapability)capabilities.Codecs[1]).Name);
        }
    }
}
