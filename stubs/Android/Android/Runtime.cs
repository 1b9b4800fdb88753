// Stand-in for Android.Runtime in Xamarin.Android (Mono.Android): the JNI helpers that bound code
// calls, working on the in-process Java side of Java.Interop.JavaSide.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Java.Interop;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public RegisterAttribute(string name, string signature, string connector) : this(name)
        {
        }

        public string Name { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    /// <summary>
    /// Marks an int parameter or result that the binding generator turned into an enum.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    /// <summary>
    /// Copies the resource ids of the app's libraries into Resource; the stand-in has no libraries.
    /// </summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    public interface IJavaObject
    {
        IntPtr Handle { get; }
    }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType)
        {
        }
    }

    public static class JNIEnv
    {
        public static IntPtr NewString(string text) => JavaSide.NewRef(text);

        public static string GetString(IntPtr handle, JniHandleOwnership transfer)
        {
            var text = (string)JavaSide.Resolve(handle);
            JavaSide.Release(handle, transfer);
            return text;
        }

        public static IntPtr ToLocalJniHandle(IJavaObject value) =>
            value == null ? IntPtr.Zero : JavaSide.NewRef(JavaSide.Resolve(value.Handle));

        public static void DeleteLocalRef(IntPtr handle) => JavaSide.DeleteRef(handle);
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// Hands back the delegate for Java to call; the Java side here makes no such calls.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    /// <summary>
    /// java.util.List, copied into a managed list when it reaches managed code.
    /// </summary>
    public static class JavaList
    {
        public static IList FromJniHandle(IntPtr handle, JniHandleOwnership transfer) =>
            (IList)JavaList<object>.FromJniHandle(handle, transfer);

        public static IntPtr ToLocalJniHandle(IList items) => JavaSide.NewRef(JavaSide.ToJava(items));
    }

    public static class JavaList<T>
    {
        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            if (JavaSide.Resolve(handle) is not IList items)
                return null;
            var list = items.Cast<object>().Select(item => (T)JavaSide.FromJava(item, typeof(T))).ToList();
            JavaSide.Release(handle, transfer);
            return list;
        }

        public static IntPtr ToLocalJniHandle(IList<T> items) => JavaSide.NewRef(JavaSide.ToJava(items));
    }

    /// <summary>
    /// java.util.Map, copied into a managed dictionary when it reaches managed code.
    /// </summary>
    public static class JavaDictionary
    {
        public static IDictionary FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            if (JavaSide.Resolve(handle) is not IDictionary map)
                return null;
            var dictionary = new Hashtable();
            foreach (DictionaryEntry entry in map)
                dictionary[JavaSide.FromJava(entry.Key, typeof(Java.Lang.Object))] = JavaSide.FromJava(entry.Value, typeof(Java.Lang.Object));
            JavaSide.Release(handle, transfer);
            return dictionary;
        }

        public static IntPtr ToLocalJniHandle(IDictionary map) => JavaSide.NewRef(JavaSide.ToJava(map));
    }
}
