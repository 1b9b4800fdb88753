/*
 * Wraps the Java WebRTC RtpCapabilities class and its nested CodecCapability and
 * HeaderExtensionCapability classes as C# Java.Lang.Object peers, so managed code can read and
 * change the Java objects' state. Field-backed properties read and write Java instance fields
 * directly through each class's static _members table. Getter-backed properties call the Java
 * getter virtually, and each has a cached delegate and a static n_ callback so Java can reach a
 * managed override. Values read take over the returned local reference, and values written are
 * turned into local references that are deleted once stored. Only CodecCapability has a public
 * constructor that creates a new Java object; the other two classes are only wrapped around
 * existing Java objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Org.Webrtc
{
	// Metadata.xml XPath class reference: path="/api/package[@name='org.webrtc']/class[@name='RtpCapabilities']"
	[Register ("org/webrtc/RtpCapabilities", DoNotGenerateAcw=true)]
	public class RtpCapabilities : global::Java.Lang.Object
	{
		// Metadata.xml XPath field reference: path="/api/package[@name='org.webrtc']/class[@name='RtpCapabilities']/field[@name='codecs']"
		[Register ("codecs")]
		public unsafe global::System.Collections.IList Codecs {
			get {
				// The key is the Java field name joined by a dot to its JNI type descriptor, so
				// "codecs" must be typed as java.util.List on the Java side or the field lookup
				// fails.
				const string __id = "codecs.Ljava/util/List;";
			try {
				var __rm = _members.InstanceFields.GetObjectValue (__id, this);
				// TransferLocalRef hands the local reference from the field read to the JavaList
				// wrapper, so no separate DeleteLocalRef is needed here.
				return global::Android.Runtime.JavaList.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
		set {
			const string __id = "codecs.Ljava/util/List;";
			// A managed list is turned into a local JNI reference to a Java list before it can be
			// stored in the field.
			IntPtr native_value = global::Android.Runtime.JavaList.ToLocalJniHandle (value);			try {
				_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
			} finally {
				// Once stored, the Java field keeps the list alive, so the local reference is
				// freed even if SetValue throws.
				JNIEnv.DeleteLocalRef (native_value);
			}
		}
	}

		/// <summary>
		/// One table per Java class, shared by every instance, that resolves and caches the field
		/// and method IDs named by the __id strings.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("org/webrtc/RtpCapabilities", typeof (RtpCapabilities));

		/// <summary>
		/// Handle of the Java class object, looked up through _members rather than kept separately.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Points the base Java.Lang.Object machinery at this class's own member table instead
			// of the base class's.
			get { return _members; }
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// The Java class and the managed type below are the pair the runtime uses to tell
			// whether an instance is this exact class or a managed subclass.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer says whether this peer takes over the given
		/// reference or leaves it with the caller. This is the only constructor, so RtpCapabilities
		/// instances come from Java.
		/// </summary>
		protected RtpCapabilities (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Lazily built delegate that Java invokes when getHeaderExtensions is called on a managed
		/// subclass; built once and reused.
		/// </summary>
		static Delegate cb_getHeaderExtensions;
#pragma warning disable 0169
		/// <summary>
		/// Reached by the name given in the Register attribute on HeaderExtensions rather than from
		/// C#, which is why the unused-member warning is turned off around it.
		/// </summary>
		static Delegate GetGetHeaderExtensionsHandler ()
		{
			if (cb_getHeaderExtensions == null)
				cb_getHeaderExtensions = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetHeaderExtensions);
			return cb_getHeaderExtensions;
		}

		/// <summary>
		/// Java-to-managed entry point: it finds the managed peer for the Java this and returns the
		/// property's value to Java.
		/// </summary>
		static IntPtr n_GetHeaderExtensions (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer because the Java caller still owns native__this; the peer only borrows
			// it.
			global::Org.Webrtc.RtpCapabilities __this = global::Java.Lang.Object.GetObject<global::Org.Webrtc.RtpCapabilities> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Reads through the virtual property, so an override in a subclass supplies the list,
			// which is converted to a new local reference that Java receives as the return value.
			return global::Android.Runtime.JavaList<global::Org.Webrtc.RtpCapabilities.HeaderExtensionCapability>.ToLocalJniHandle (__this.HeaderExtensions);
		}
#pragma warning restore 0169

		/// <summary>
		/// Declared nullable, unlike the field-backed Codecs, and virtual so a managed subclass can
		/// replace the Java getter.
		/// </summary>
		public virtual unsafe global::System.Collections.Generic.IList<global::Org.Webrtc.RtpCapabilities.HeaderExtensionCapability>? HeaderExtensions {
			// Metadata.xml XPath method reference: path="/api/package[@name='org.webrtc']/class[@name='RtpCapabilities']/method[@name='getHeaderExtensions' and count(parameter)=0]"
			[Register ("getHeaderExtensions", "()Ljava/util/List;", "GetGetHeaderExtensionsHandler")]
			get {
				const string __id = "getHeaderExtensions.()Ljava/util/List;";

				try {
					// Calls getHeaderExtensions virtually on the Java object, so a Java subclass's
					// override is what runs.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// The typed JavaList takes over the returned local reference and presents each
					// element as a HeaderExtensionCapability peer.
					return global::Android.Runtime.JavaList<global::Org.Webrtc.RtpCapabilities.HeaderExtensionCapability>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='org.webrtc']/class[@name='RtpCapabilities.CodecCapability']"
		[Register ("org/webrtc/RtpCapabilities$CodecCapability", DoNotGenerateAcw=true)]
		public class CodecCapability : global::Java.Lang.Object
		{

			// Metadata.xml XPath field reference: path="/api/package[@name='org.webrtc']/class[@name='RtpCapabilities.CodecCapability']/field[@name='clockRate']"
			[Register ("clockRate")]
			public unsafe global::Java.Lang.Integer ClockRate {
				// Java stores clockRate as a boxed Integer object, not a primitive int.
				get {
					const string __id = "clockRate.Ljava/lang/Integer;";
				try {
					var __rm = _members.InstanceFields.GetObjectValue (__id, this);
					// Wraps the Integer local reference in a managed peer that takes over the
					// reference.
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			set {
				const string __id = "clockRate.Ljava/lang/Integer;";
				// Gets a local reference to the Java Integer behind the managed wrapper so it can
				// be stored in the field.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					// The field now holds the Integer, so the temporary local reference is
					// released whether or not the store succeeded.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

			// Metadata.xml XPath field reference: path="/api/package[@name='org.webrtc']/class[@name='RtpCapabilities.CodecCapability']/field[@name='kind']"
			[Register ("kind")]
			public unsafe global::Org.Webrtc.MediaStreamTrack.MediaType Kind {
				get {
					// The descriptor names the nested Java enum MediaStreamTrack$MediaType, so
					// kind is read as an enum object rather than a number.
					const string __id = "kind.Lorg/webrtc/MediaStreamTrack$MediaType;";
				try {
					var __rm = _members.InstanceFields.GetObjectValue (__id, this);
					// Returns the managed peer for the Java enum constant held in the field.
					return global::Java.Lang.Object.GetObject<global::Org.Webrtc.MediaStreamTrack.MediaType> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			set {
				const string __id = "kind.Lorg/webrtc/MediaStreamTrack$MediaType;";
				// Same store pattern as ClockRate: a local reference is made for the enum value,
				// stored, then freed.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

			// Metadata.xml XPath field reference: path="/api/package[@name='org.webrtc']/class[@name='RtpCapabilities.CodecCapability']/field[@name='mimeType']"
			[Register ("mimeType")]
			public unsafe string? MimeType {
				get {
					const string __id = "mimeType.Ljava/lang/String;";
				try {
					var __rm = _members.InstanceFields.GetObjectValue (__id, this);
					// Copies the Java string into a managed string and releases the local
					// reference it was handed.
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			set {
				const string __id = "mimeType.Ljava/lang/String;";
				// Creates a new Java string from the managed value; that local reference is the
				// one deleted in the finally block.
				IntPtr native_value = JNIEnv.NewString (value);				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

			// Metadata.xml XPath field reference: path="/api/package[@name='org.webrtc']/class[@name='RtpCapabilities.CodecCapability']/field[@name='name']"
			[Register ("name")]
			public unsafe string? Name {
				get {
					const string __id = "name.Ljava/lang/String;";
				try {
					var __rm = _members.InstanceFields.GetObjectValue (__id, this);
					// Same conversion as MimeType: the Java string is copied out and its local
					// reference released.
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			set {
				const string __id = "name.Ljava/lang/String;";
				// A fresh Java string is made for each assignment and its temporary reference
				// freed once the field holds it.
				IntPtr native_value = JNIEnv.NewString (value);				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

			// Metadata.xml XPath field reference: path="/api/package[@name='org.webrtc']/class[@name='RtpCapabilities.CodecCapability']/field[@name='numChannels']"
			[Register ("numChannels")]
			public unsafe global::Java.Lang.Integer NumChannels {
				get {
					const string __id = "numChannels.Ljava/lang/Integer;";
				try {
					var __rm = _members.InstanceFields.GetObjectValue (__id, this);
					// numChannels is a boxed Integer like clockRate and is wrapped the same way.
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			set {
				const string __id = "numChannels.Ljava/lang/Integer;";
				// Local reference to the Integer behind the managed value, freed below after the
				// store.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

			// Metadata.xml XPath field reference: path="/api/package[@name='org.webrtc']/class[@name='RtpCapabilities.CodecCapability']/field[@name='parameters']"
			[Register ("parameters")]
			public unsafe global::System.Collections.IDictionary Parameters {
				get {
					const string __id = "parameters.Ljava/util/Map;";
				try {
					var __rm = _members.InstanceFields.GetObjectValue (__id, this);
					// The Java Map is presented as a managed IDictionary that takes over the
					// returned local reference.
					return global::Android.Runtime.JavaDictionary.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			set {
				const string __id = "parameters.Ljava/util/Map;";
				// Converts the managed dictionary into a local reference to a Java Map before
				// storing it in the field.
				IntPtr native_value = global::Android.Runtime.JavaDictionary.ToLocalJniHandle (value);				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

			// Metadata.xml XPath field reference: path="/api/package[@name='org.webrtc']/class[@name='RtpCapabilities.CodecCapability']/field[@name='preferredPayloadType']"
			[Register ("preferredPayloadType")]
			public unsafe int PreferredPayloadType {
				get {
					// "I" is the primitive int descriptor, so the value is copied directly and no
					// reference needs freeing.
					const string __id = "preferredPayloadType.I";
				try {
					return _members.InstanceFields.GetInt32Value (__id, this);
				} finally {
				}
			}
			set {
				const string __id = "preferredPayloadType.I";
				try {
					// A primitive store, so unlike the object fields there is no local reference
					// to delete afterwards.
					_members.InstanceFields.SetValue (__id, this, value);
				} finally {
				}
			}
		}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='org.webrtc']/class[@name='RtpCapabilities.CodecCapability']/constructor[@name='RtpCapabilities.CodecCapability' and count(parameter)=0]"
			[Register (".ctor", "()V", "")]
			public unsafe CodecCapability () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// If the base constructor already bound this peer to a Java object, creating a
				// second Java object is skipped.
				if (Handle != IntPtr.Zero)
					return;

				// The handle must be set before FinishCreateInstance runs the Java no-argument
				// constructor on it; reversing the two steps would leave the constructor without a
				// target.
				try {
					// GetType() is passed so a managed subclass is created as its own Java type;
					// SetHandle takes over the new object's local reference.
					SetHandle (
							_members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), null).Handle,
							JniHandleOwnership.TransferLocalRef);
					_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
				} finally {
				}
			}

			/// <summary>
			/// Member table for the nested Java class, whose JNI name uses $ to mark nesting inside
			/// RtpCapabilities.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("org/webrtc/RtpCapabilities$CodecCapability", typeof (CodecCapability));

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
			/// Wraps an existing Java CodecCapability, taking over or borrowing the reference as
			/// transfer says.
			/// </summary>
			protected CodecCapability (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

		}

		// Metadata.xml XPath class reference: path="/api/package[@name='org.webrtc']/class[@name='RtpCapabilities.HeaderExtensionCapability']"
		[Register ("org/webrtc/RtpCapabilities$HeaderExtensionCapability", DoNotGenerateAcw=true)]
		public class HeaderExtensionCapability : global::Java.Lang.Object
		{
			/// <summary>
			/// Cached delegate for Java calls to getPreferredEncrypted on a managed subclass; built
			/// on first request.
			/// </summary>
			static Delegate cb_getPreferredEncrypted;
#pragma warning disable 0169
			static Delegate GetGetPreferredEncryptedHandler ()
			{
				// The _JniMarshal_PP_Z signature matches a Java method that takes no arguments and
				// returns a boolean.
				if (cb_getPreferredEncrypted == null)
					cb_getPreferredEncrypted = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_GetPreferredEncrypted);
				return cb_getPreferredEncrypted;
			}

			static bool n_GetPreferredEncrypted (IntPtr jnienv, IntPtr native__this)
			{
				// Borrows the Java this reference without taking ownership, as in the other n_
				// callbacks.
				global::Org.Webrtc.RtpCapabilities.HeaderExtensionCapability __this = global::Java.Lang.Object.GetObject<global::Org.Webrtc.RtpCapabilities.HeaderExtensionCapability> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return __this.PreferredEncrypted;
			}
#pragma warning restore 0169

			public virtual unsafe bool PreferredEncrypted {
				// Metadata.xml XPath method reference: path="/api/package[@name='org.webrtc']/class[@name='RtpCapabilities.HeaderExtensionCapability']/method[@name='getPreferredEncrypted' and count(parameter)=0]"
				[Register ("getPreferredEncrypted", "()Z", "GetGetPreferredEncryptedHandler")]
				get {
					const string __id = "getPreferredEncrypted.()Z";

					try {
						// The boolean comes back as a value, so there is no reference to release.
						return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
					} finally {
					}
				}
			}

			static Delegate cb_getPreferredId;
#pragma warning disable 0169
			static Delegate GetGetPreferredIdHandler ()
			{
				// The _JniMarshal_PP_I signature matches a no-argument Java method returning int.
				if (cb_getPreferredId == null)
					cb_getPreferredId = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetPreferredId);
				return cb_getPreferredId;
			}

			static int n_GetPreferredId (IntPtr jnienv, IntPtr native__this)
			{
				global::Org.Webrtc.RtpCapabilities.HeaderExtensionCapability __this = global::Java.Lang.Object.GetObject<global::Org.Webrtc.RtpCapabilities.HeaderExtensionCapability> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				// Virtual read, so a managed override supplies the id that Java receives.
				return __this.PreferredId;
			}
#pragma warning restore 0169

			public virtual unsafe int PreferredId {
				// Metadata.xml XPath method reference: path="/api/package[@name='org.webrtc']/class[@name='RtpCapabilities.HeaderExtensionCapability']/method[@name='getPreferredId' and count(parameter)=0]"
				[Register ("getPreferredId", "()I", "GetGetPreferredIdHandler")]
				get {
					const string __id = "getPreferredId.()I";

					try {
						// Calls getPreferredId virtually on the Java object and returns the
						// primitive int directly.
						return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					} finally {
					}
				}
			}

			static Delegate cb_getUri;
#pragma warning disable 0169
			static Delegate GetGetUriHandler ()
			{
				// The _JniMarshal_PP_L signature is for an object return, here the URI string.
				if (cb_getUri == null)
					cb_getUri = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetUri);
				return cb_getUri;
			}

			static IntPtr n_GetUri (IntPtr jnienv, IntPtr native__this)
			{
				global::Org.Webrtc.RtpCapabilities.HeaderExtensionCapability __this = global::Java.Lang.Object.GetObject<global::Org.Webrtc.RtpCapabilities.HeaderExtensionCapability> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				// Creates a new Java string as a local reference and hands it back to Java as the
				// return value.
				return JNIEnv.NewString (__this.Uri);
			}
#pragma warning restore 0169

			public virtual unsafe string? Uri {
				// Metadata.xml XPath method reference: path="/api/package[@name='org.webrtc']/class[@name='RtpCapabilities.HeaderExtensionCapability']/method[@name='getUri' and count(parameter)=0]"
				[Register ("getUri", "()Ljava/lang/String;", "GetGetUriHandler")]
				get {
					const string __id = "getUri.()Ljava/lang/String;";

					try {
						var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
						// Copies the returned Java string into a managed string and releases its
						// local reference.
						return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
					} finally {
					}
				}
			}

			/// <summary>
			/// Member table for the nested HeaderExtensionCapability Java class, shared by all its
			/// peers.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("org/webrtc/RtpCapabilities$HeaderExtensionCapability", typeof (HeaderExtensionCapability));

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
			/// The only constructor, so instances are wrappers around Java objects, such as the
			/// elements of RtpCapabilities.HeaderExtensions.
			/// </summary>
			protected HeaderExtensionCapability (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

		}
	}
}
