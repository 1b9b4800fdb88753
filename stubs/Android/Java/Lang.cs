// Stand-in for Java.Lang's bound classes in Xamarin.Android (Mono.Android): the managed peers of
// Java objects, on the in-process Java side of Java.Interop.JavaSide.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    /// <summary>
    /// The managed peer of a Java object: Handle is a global reference to it.
    /// </summary>
    [Register("java/lang/Object", DoNotGenerateAcw = true)]
    public class Object : IJavaObject
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));

        public Object()
        {
            SetHandle(JavaSide.NewObject(GetType().FullName.Replace('.', '/')), JniHandleOwnership.TransferLocalRef);
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            SetHandle(handle, transfer);
        }

        public IntPtr Handle { get; private set; }

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        protected virtual Type ThresholdType => _members.ManagedPeerType;

        /// <summary>
        /// Takes a global reference to the object behind value, and releases value itself when
        /// transfer hands it over.
        /// </summary>
        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            if (value == IntPtr.Zero)
                return;
            var javaObject = JavaSide.Resolve(value);
            Handle = JavaSide.NewRef(javaObject);
            JavaSide.AddPeer(javaObject, this);
            JavaSide.Release(value, transfer);
        }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            var peer = (T)JavaSide.FromJava(JavaSide.Resolve(handle), typeof(T));
            JavaSide.Release(handle, transfer);
            return peer;
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject =>
            GetObject<T>(handle, transfer);

        public override string ToString() => JavaSide.ToString(JavaSide.Resolve(Handle));
    }

    /// <summary>
    /// java.lang.Integer, a boxed int on the Java side.
    /// </summary>
    [Register("java/lang/Integer", DoNotGenerateAcw = true)]
    public sealed class Integer : Object
    {
        public Integer(int value) : base(JavaSide.NewRef(value), JniHandleOwnership.TransferLocalRef)
        {
        }

        internal Integer(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public int IntValue() => (int)JavaSide.Resolve(Handle);
    }

    /// <summary>
    /// java.lang.Enum, the base of bound Java enums.
    /// </summary>
    [Register("java/lang/Enum", DoNotGenerateAcw = true)]
    public abstract class Enum : Object
    {
        protected Enum(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }
}
