/*
 * Wraps a Java scan result object and exposes, through JNI, the Bluetooth device it reports.
 */
using System;
using Android.Runtime;

namespace Com.Honeywell.Mobile.Android.Ble.Scanner
{
	[global::Android.Runtime.Register ("com/honeywell/mobile/android/ble/scanner/HONScanResult", DoNotGenerateAcw=true)]
	public class HONScanResult : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/honeywell/mobile/android/ble/scanner/HONScanResult", ref java_class_handle);
			}
		}

		protected HONScanResult (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_getDevice;
		public unsafe global::Android.Bluetooth.BluetoothDevice Device {
			[Register ("getDevice", "()Landroid/bluetooth/BluetoothDevice;", "")]
			get {
				// The getDevice method id is looked up once; each read of Device calls Java again
				// and wraps the returned object, taking over its local reference.
				if (id_getDevice == IntPtr.Zero)
					id_getDevice = JNIEnv.GetMethodID (class_ref, "getDevice", "()Landroid/bluetooth/BluetoothDevice;");
				return global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (JNIEnv.CallObjectMethod (Handle, id_getDevice), JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
