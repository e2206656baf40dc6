/*
 * Passes two strings to the static debugLog or errorLog method of a Java helper class through JNI.
 * Each method finds and caches its method id on the first call. It then turns the strings into
 * Java strings, calls the method and frees those strings afterwards.
 */
using System;
using Android.Runtime;

namespace Com.Honeywell.Mobile.Android.Ble.Helper
{
	[global::Android.Runtime.Register ("com/honeywell/mobile/android/ble/helper/HONLogger", DoNotGenerateAcw=true)]
	public class HONLogger : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/honeywell/mobile/android/ble/helper/HONLogger", ref java_class_handle);
			}
		}

		protected HONLogger (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_debugLog_Ljava_lang_String_Ljava_lang_String_;
		[Register ("debugLog", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public static unsafe void DebugLog (string p0, string p1)
		{
			// The method id is looked up once and kept in the static field for later calls.
			if (id_debugLog_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_debugLog_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "debugLog", "(Ljava/lang/String;Ljava/lang/String;)V");
			// NewString creates local references, which the finally block deletes even when the
			// Java call throws, so repeated logging does not fill the JNI local reference table.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				// The arguments live on the stack for this call only, in the order the Java
				// signature gives.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				JNIEnv.CallStaticVoidMethod (class_ref, id_debugLog_Ljava_lang_String_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		static IntPtr id_errorLog_Ljava_lang_String_Ljava_lang_String_;
		[Register ("errorLog", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public static unsafe void ErrorLog (string p0, string p1)
		{
			// Same steps as DebugLog, with its own cached method id.
			if (id_errorLog_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_errorLog_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "errorLog", "(Ljava/lang/String;Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				JNIEnv.CallStaticVoidMethod (class_ref, id_errorLog_Ljava_lang_String_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}
	}
}
