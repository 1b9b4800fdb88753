using System;

// The marshal delegate types that the binding generator writes into the binding project, one for
// each JNI callback signature: (IntPtr jnienv, IntPtr native__this) returning int, object or bool.
delegate int _JniMarshal_PP_I (IntPtr jnienv, IntPtr klass);
delegate IntPtr _JniMarshal_PP_L (IntPtr jnienv, IntPtr klass);
delegate bool _JniMarshal_PP_Z (IntPtr jnienv, IntPtr klass);
