/*
 * Exposes the CCC_UUID static field of a Java helper class to .NET through JNI, looking up the
 * class and field once and wrapping the field's value on every read.
 */
using System;
using Android.Runtime;

namespace Com.Honeywell.Mobile.Android.Ble.Helper
{
	[global::Android.Runtime.Register ("com/honeywell/mobile/android/ble/helper/BluetoothUuid", DoNotGenerateAcw=true)]
	public sealed class BluetoothUuid : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/honeywell/mobile/android/ble/helper/BluetoothUuid", ref java_class_handle);
			}
		}

		internal BluetoothUuid (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr CCC_UUID_jfieldId;

		/// <summary>
		/// The client characteristic configuration descriptor, written to turn notifications on.
		/// </summary>
		[Register ("CCC_UUID")]
		public static global::Android.OS.ParcelUuid CccUuid {
			get {
				// The field id is looked up on the first read and cached in CCC_UUID_jfieldId.
				if (CCC_UUID_jfieldId == IntPtr.Zero)
					CCC_UUID_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CCC_UUID", "Landroid/os/ParcelUuid;");
				// Each read wraps the field's current value and takes over its local reference.
				return global::Java.Lang.Object.GetObject<global::Android.OS.ParcelUuid> (JNIEnv.GetStaticObjectField (class_ref, CCC_UUID_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
