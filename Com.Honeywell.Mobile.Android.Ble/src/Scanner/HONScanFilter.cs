/*
 * Gives .NET access to a Java scan filter and its builder through JNI. A Builder is created,
 * device addresses are registered on it, and Build returns the filter. Each builder method caches
 * its Java method id on the first call.
 */
using System;
using Android.Runtime;

namespace Com.Honeywell.Mobile.Android.Ble.Scanner
{
	[global::Android.Runtime.Register ("com/honeywell/mobile/android/ble/scanner/HONScanFilter", DoNotGenerateAcw=true)]
	public sealed class HONScanFilter : global::Java.Lang.Object {

		/// <summary>
		/// Only wraps filters that already exist on the Java side, such as the ones Build returns.
		/// </summary>
		internal HONScanFilter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[global::Android.Runtime.Register ("com/honeywell/mobile/android/ble/scanner/HONScanFilter$Builder", DoNotGenerateAcw=true)]
		public sealed class Builder : global::Java.Lang.Object {

			internal static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/honeywell/mobile/android/ble/scanner/HONScanFilter$Builder", ref java_class_handle);
				}
			}

			internal Builder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			static IntPtr id_ctor;
			[Register (".ctor", "()V", "")]
			public unsafe Builder () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// A handle that is already present means the Java builder exists, so none is
				// created.
				if (Handle != IntPtr.Zero)
					return;

				// Looks up the no-argument constructor once, then creates the Java object in the
				// two-step start and finish form.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			}

			static IntPtr id_build;
			[Register ("build", "()Lcom/honeywell/mobile/android/ble/scanner/HONScanFilter;", "")]
			public unsafe global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONScanFilter Build ()
			{
				if (id_build == IntPtr.Zero)
					id_build = JNIEnv.GetMethodID (class_ref, "build", "()Lcom/honeywell/mobile/android/ble/scanner/HONScanFilter;");
				// The wrapper takes over the returned local reference.
				return global::Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONScanFilter> (JNIEnv.CallObjectMethod (Handle, id_build), JniHandleOwnership.TransferLocalRef);
			}

			static IntPtr id_registerDeviceAddress_Ljava_lang_String_;
			[Register ("registerDeviceAddress", "(Ljava/lang/String;)Lcom/honeywell/mobile/android/ble/scanner/HONScanFilter$Builder;", "")]
			public unsafe global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONScanFilter.Builder RegisterDeviceAddress (string p0)
			{
				if (id_registerDeviceAddress_Ljava_lang_String_ == IntPtr.Zero)
					id_registerDeviceAddress_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "registerDeviceAddress", "(Ljava/lang/String;)Lcom/honeywell/mobile/android/ble/scanner/HONScanFilter$Builder;");
				// The address becomes a Java string for the call, and its local reference is freed
				// in finally.
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_p0);
					// Returns the builder that Java hands back, so registrations can be chained,
					// e.g. new
					// Builder().RegisterDeviceAddress(a).RegisterDeviceAddress(b).Build().
					return global::Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONScanFilter.Builder> (JNIEnv.CallObjectMethod (Handle, id_registerDeviceAddress_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}
	}
}
