// Stand-in for Java.Interop and the Java VM behind it. This machine has no Java side, so JavaSide
// keeps one in process: a table from handles to Java-side objects (strings, lists, maps, boxed
// integers, classes, and objects that hold their fields by name), and JniPeerMembers reads and
// writes those objects the way the binding's generated code asks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Java.Interop
{
    /// <summary>
    /// A reference to a Java-side object, as a handle into JavaSide's table.
    /// </summary>
    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }

    /// <summary>
    /// The Java side: its objects, its classes and the handles that refer to them. The host's part
    /// (a test, the example) makes Java-side objects here as the real Java side would.
    /// </summary>
    public static class JavaSide
    {
        /// <summary>
        /// An object of a Java class that holds its fields by name; a getter such as getUri()
        /// returns its field uri. An enum constant also has its name.
        /// </summary>
        public class JavaObject
        {
            public JavaObject(string className)
            {
                ClassName = className;
            }

            public string ClassName { get; }
            public string EnumName { get; set; }
            public Dictionary<string, object> Fields { get; } = new Dictionary<string, object>();
        }

        /// <summary>
        /// A Java class with its static fields.
        /// </summary>
        public class JavaClass
        {
            public JavaClass(string name)
            {
                Name = name;
            }

            public string Name { get; }
            public Dictionary<string, object> Statics { get; } = new Dictionary<string, object>();
        }

        static readonly object gate = new object();
        static readonly Dictionary<IntPtr, object> references = new Dictionary<IntPtr, object>();
        static readonly Dictionary<string, JavaClass> classes = new Dictionary<string, JavaClass>();
        static readonly Dictionary<object, Java.Lang.Object> peers = new Dictionary<object, Java.Lang.Object>(ReferenceEqualityComparer.Instance);
        static Dictionary<string, Type> registeredTypes;
        static long nextHandle = 0x1000;

        /// <summary>
        /// Makes an object of the named Java class with the given fields and hands back a local
        /// reference to it. Managed field values are converted as JNI would: strings, lists,
        /// dictionaries, Java.Lang.Object peers and primitives.
        /// </summary>
        public static IntPtr NewObject(string className, IDictionary<string, object> fields = null)
        {
            var instance = new JavaObject(className);
            foreach (var field in fields ?? new Dictionary<string, object>())
                instance.Fields[field.Key] = ToJava(field.Value);
            return NewRef(instance);
        }

        /// <summary>
        /// A new reference (local or global alike) to a Java-side object; Zero for null.
        /// </summary>
        public static IntPtr NewRef(object javaObject)
        {
            if (javaObject == null)
                return IntPtr.Zero;
            lock (gate)
            {
                var handle = new IntPtr(nextHandle++);
                references[handle] = javaObject;
                return handle;
            }
        }

        public static void DeleteRef(IntPtr handle)
        {
            lock (gate)
                references.Remove(handle);
        }

        /// <summary>
        /// Deletes a reference whose ownership was handed over with it.
        /// </summary>
        public static void Release(IntPtr handle, JniHandleOwnership transfer)
        {
            if (transfer != JniHandleOwnership.DoNotTransfer)
                DeleteRef(handle);
        }

        /// <summary>
        /// The Java-side object that a handle refers to; null for Zero.
        /// </summary>
        public static object Resolve(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            lock (gate)
            {
                if (references.TryGetValue(handle, out var javaObject))
                    return javaObject;
            }
            throw new ArgumentException($"JNI DETECTED ERROR: invalid reference 0x{handle.ToInt64():x}");
        }

        public static JavaClass FindClass(string name)
        {
            lock (gate)
            {
                if (!classes.TryGetValue(name, out var javaClass))
                    classes[name] = javaClass = new JavaClass(name);
                return javaClass;
            }
        }

        /// <summary>
        /// Converts a managed value to the Java-side object that JNI would hand to Java.
        /// </summary>
        public static object ToJava(object value)
        {
            switch (value)
            {
                case null:
                    return null;
                case Java.Lang.Object peer:
                    return Resolve(peer.Handle);
                case string _:
                    return value;
                case IDictionary map:
                    var javaMap = new Dictionary<object, object>();
                    foreach (DictionaryEntry entry in map)
                        javaMap[ToJava(entry.Key)] = ToJava(entry.Value);
                    return javaMap;
                case IEnumerable items:
                    return items.Cast<object>().Select(ToJava).ToList();
                default:
                    return value;
            }
        }

        /// <summary>
        /// Converts a Java-side object to the managed value of the asked type: a string, or the
        /// peer of the object's registered class (else of the asked type).
        /// </summary>
        public static object FromJava(object javaObject, Type type)
        {
            if (javaObject == null)
                return null;
            if (javaObject is string)
                return javaObject;
            lock (gate)
            {
                if (peers.TryGetValue(javaObject, out var existing) && type.IsInstanceOfType(existing))
                    return existing;
            }
            var peerType = RegisteredType(ClassOf(javaObject));
            if (peerType == null || !type.IsAssignableFrom(peerType))
                peerType = type.IsAbstract || !typeof(Java.Lang.Object).IsAssignableFrom(type) ? typeof(Java.Lang.Object) : type;
            return Activator.CreateInstance(peerType, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
                null, new object[] { NewRef(javaObject), JniHandleOwnership.TransferLocalRef }, null);
        }

        internal static void AddPeer(object javaObject, Java.Lang.Object peer)
        {
            lock (gate)
                peers[javaObject] = peer;
        }

        public static string ClassOf(object javaObject)
        {
            switch (javaObject)
            {
                case JavaObject instance: return instance.ClassName;
                case JavaClass _: return "java/lang/Class";
                case string _: return "java/lang/String";
                case int _: return "java/lang/Integer";
                case IDictionary _: return "java/util/HashMap";
                case IList _: return "java/util/ArrayList";
                default: return "java/lang/Object";
            }
        }

        /// <summary>
        /// Java's toString: the text of a string or number, an enum constant's name, else the
        /// class and identity.
        /// </summary>
        public static string ToString(object javaObject)
        {
            if (javaObject is JavaObject instance && instance.EnumName != null)
                return instance.EnumName;
            if (javaObject is string || javaObject is int)
                return javaObject.ToString();
            return ClassOf(javaObject).Replace('/', '.') + "@" + System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(javaObject).ToString("x");
        }

        static Type RegisteredType(string className)
        {
            lock (gate)
            {
                registeredTypes ??= AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => { try { return a.GetTypes(); } catch { return Array.Empty<Type>(); } })
                    .Where(t => typeof(Java.Lang.Object).IsAssignableFrom(t) && t.IsDefined(typeof(RegisterAttribute), false))
                    .GroupBy(t => ((RegisterAttribute)t.GetCustomAttributes(typeof(RegisterAttribute), false)[0]).Name)
                    .ToDictionary(g => g.Key, g => g.First());
                return registeredTypes.TryGetValue(className, out var type) ? type : null;
            }
        }
    }

    /// <summary>
    /// A Java class as the binding sees it.
    /// </summary>
    public class JniType
    {
        internal JniType(string name)
        {
            Name = name;
            PeerReference = new JniObjectReference(JavaSide.NewRef(JavaSide.FindClass(name)));
        }

        public string Name { get; }
        public JniObjectReference PeerReference { get; }
    }

    /// <summary>
    /// The members of one bound Java class: its fields and methods, looked up by the "name.descriptor"
    /// ids that the generated code passes.
    /// </summary>
    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerType = new JniType(jniPeerTypeName);
            ManagedPeerType = managedPeerType;
            InstanceFields = new JniInstanceFields();
            InstanceMethods = new JniInstanceMethods(this);
            StaticFields = new JniStaticFields(this);
        }

        public JniType JniPeerType { get; }
        public Type ManagedPeerType { get; }
        public JniInstanceFields InstanceFields { get; }
        public JniInstanceMethods InstanceMethods { get; }
        public JniStaticFields StaticFields { get; }

        internal static string NameOf(string id) => id.Substring(0, id.IndexOf('.'));

        internal static JavaSide.JavaObject Instance(Java.Lang.Object self) =>
            JavaSide.Resolve(self.Handle) as JavaSide.JavaObject ?? throw new InvalidOperationException("Not an object with fields: " + self.GetType());

        public sealed class JniInstanceFields
        {
            public JniObjectReference GetObjectValue(string encodedMember, Java.Lang.Object self) =>
                new JniObjectReference(JavaSide.NewRef(Instance(self).Fields.GetValueOrDefault(NameOf(encodedMember))));

            public int GetInt32Value(string encodedMember, Java.Lang.Object self) =>
                Instance(self).Fields.TryGetValue(NameOf(encodedMember), out var value) ? (int)value : 0;

            public void SetValue(string encodedMember, Java.Lang.Object self, JniObjectReference value) =>
                Instance(self).Fields[NameOf(encodedMember)] = JavaSide.Resolve(value.Handle);

            public void SetValue(string encodedMember, Java.Lang.Object self, int value) =>
                Instance(self).Fields[NameOf(encodedMember)] = value;
        }

        public sealed class JniInstanceMethods
        {
            readonly JniPeerMembers members;

            internal JniInstanceMethods(JniPeerMembers members)
            {
                this.members = members;
            }

            /// <summary>
            /// Java's getX() returns the object's field x.
            /// </summary>
            static object Get(string encodedMember, Java.Lang.Object self)
            {
                string name = NameOf(encodedMember);
                if (!name.StartsWith("get") || !encodedMember.Contains(".()"))
                    throw new MissingMethodException(encodedMember);
                Instance(self).Fields.TryGetValue(char.ToLowerInvariant(name[3]) + name.Substring(4), out var value);
                return value;
            }

            public JniObjectReference InvokeVirtualObjectMethod(string encodedMember, Java.Lang.Object self, object parameters) =>
                new JniObjectReference(JavaSide.NewRef(Get(encodedMember, self)));

            public bool InvokeVirtualBooleanMethod(string encodedMember, Java.Lang.Object self, object parameters) =>
                Get(encodedMember, self) is bool value && value;

            public int InvokeVirtualInt32Method(string encodedMember, Java.Lang.Object self, object parameters) =>
                Get(encodedMember, self) is int value ? value : 0;

            /// <summary>
            /// Java's new: an object of this class with no fields set.
            /// </summary>
            public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, object parameters) =>
                new JniObjectReference(JavaSide.NewObject(members.JniPeerType.Name));

            public void FinishCreateInstance(string constructorSignature, Java.Lang.Object self, object parameters)
            {
            }
        }

        public sealed class JniStaticFields
        {
            readonly JniPeerMembers members;

            internal JniStaticFields(JniPeerMembers members)
            {
                this.members = members;
            }

            /// <summary>
            /// A static field whose type is its own class is an enum constant, which the Java side
            /// makes when the class first hands it out.
            /// </summary>
            public JniObjectReference GetObjectValue(string encodedMember)
            {
                string className = members.JniPeerType.Name;
                var javaClass = JavaSide.FindClass(className);
                string name = NameOf(encodedMember);
                lock (javaClass)
                {
                    if (!javaClass.Statics.ContainsKey(name) && encodedMember.EndsWith(".L" + className + ";"))
                        javaClass.Statics[name] = new JavaSide.JavaObject(className) { EnumName = name };
                    return new JniObjectReference(JavaSide.NewRef(javaClass.Statics.GetValueOrDefault(name)));
                }
            }
        }
    }
}
