/*
 * Managed peer classes for the Java class org.webrtc.MediaStreamTrack and its nested enum
 * MediaType, letting C# hold and pass these Java objects. The two MediaType constants are not
 * cached: each property read fetches the Java static field through JNI and wraps the returned
 * reference. MediaType's members all go through one static JniPeerMembers, which resolves the Java
 * class by its JNI name.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Org.Webrtc
{
	// Metadata.xml XPath class reference: path="/api/package[@name='org.webrtc']/class[@name='MediaStreamTrack']"
	[Register ("org/webrtc/MediaStreamTrack", DoNotGenerateAcw=true)]
	public partial class MediaStreamTrack : global::Java.Lang.Object
	{
		// Metadata.xml XPath class reference: path="/api/package[@name='org.webrtc']/class[@name='MediaStreamTrack.MediaType']"
		[Register ("org/webrtc/MediaStreamTrack$MediaType", DoNotGenerateAcw=true)]
		public sealed partial class MediaType : global::Java.Lang.Enum
		{
			// Metadata.xml XPath field reference: path="/api/package[@name='org.webrtc']/class[@name='MediaStreamTrack.MediaType']/field[@name='MEDIA_TYPE_AUDIO']"
			[Register ("MEDIA_TYPE_AUDIO")]
			public static global::Org.Webrtc.MediaStreamTrack.MediaType MediaTypeAudio {
				get {
					// Field name, a dot, then the field's JNI type signature, the key by which
					// GetObjectValue finds the static field.
					const string __id = "MEDIA_TYPE_AUDIO.Lorg/webrtc/MediaStreamTrack$MediaType;";

					var __v = _members.StaticFields.GetObjectValue (__id);
					// TransferLocalRef hands the local JNI reference over to the wrapper, so it is
					// not released here.
					return global::Java.Lang.Object.GetObject<global::Org.Webrtc.MediaStreamTrack.MediaType> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='org.webrtc']/class[@name='MediaStreamTrack.MediaType']/field[@name='MEDIA_TYPE_VIDEO']"
			[Register ("MEDIA_TYPE_VIDEO")]
			public static global::Org.Webrtc.MediaStreamTrack.MediaType MediaTypeVideo {
				get {
					const string __id = "MEDIA_TYPE_VIDEO.Lorg/webrtc/MediaStreamTrack$MediaType;";

					var __v = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Org.Webrtc.MediaStreamTrack.MediaType> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Static readonly, so it is built before any MediaType static member runs; class_ref,
			/// JniPeerMembers and the threshold properties all read from it.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("org/webrtc/MediaStreamTrack$MediaType", typeof (MediaType));

			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			[DebuggerBrowsable (DebuggerBrowsableState.Never)]
			[EditorBrowsable (EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[DebuggerBrowsable (DebuggerBrowsableState.Never)]
			[EditorBrowsable (EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[DebuggerBrowsable (DebuggerBrowsableState.Never)]
			[EditorBrowsable (EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Wraps an existing Java reference; transfer says whether the wrapper takes over a
			/// local or global reference or leaves it with the caller.
			/// </summary>
			internal MediaType (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}
		}

		/// <summary>
		/// Wraps an existing Java track reference under the same ownership rules as MediaType's
		/// constructor.
		/// </summary>
		protected MediaStreamTrack (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
