/*
 * Lets .NET code receive BLE scan results from a Java listener class through JNI. A managed
 * subclass overrides OnBleScanResult. When Java calls onBleScanResult, the handler named in the
 * Register attribute supplies n_OnBleScanResult, which finds the managed object for the Java
 * instance and calls the override. HONScanListenerInvoker covers the other direction: it wraps a
 * Java instance that has no managed subclass and calls its onBleScanResult through JNI.
 */
using System;
using Android.Runtime;

namespace Com.Honeywell.Mobile.Android.Ble.Listener
{
	[global::Android.Runtime.Register ("com/honeywell/mobile/android/ble/listener/HONScanListener", DoNotGenerateAcw=true)]
	public abstract class HONScanListener : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/honeywell/mobile/android/ble/listener/HONScanListener", ref java_class_handle);
			}
		}

		/// <summary>
		/// Ties this type to its Java class for the runtime's JNI dispatch.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (HONScanListener); }
		}

		protected HONScanListener (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Only managed subclasses are constructed here; each gets its own Java peer class so that
		/// scan results reach its override.
		/// </summary>
		[Register (".ctor", "()V", "")]
		public HONScanListener () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If the base constructor left a handle, the Java object already exists and none is
			// created.
			if (Handle != IntPtr.Zero)
				return;

			// GetType() gives the concrete subclass, and its peer class is the one instantiated.
			SetHandle (
					JNIEnv.StartCreateInstance (GetType (), "()V"),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, "()V");
		}

		/// <summary>
		/// The callback delegate is made once and kept in a static field, so it is not collected
		/// while Java can still call it.
		/// </summary>
		static Delegate cb_onBleScanResult_ILcom_honeywell_mobile_android_ble_scanner_HONScanResult_;
#pragma warning disable 0169
		/// <summary>
		/// This method is named in the Register attribute of OnBleScanResult; the runtime calls it
		/// to get the handler when it registers the native method.
		/// </summary>
		static Delegate GetOnBleScanResult_ILcom_honeywell_mobile_android_ble_scanner_HONScanResult_Handler ()
		{
			if (cb_onBleScanResult_ILcom_honeywell_mobile_android_ble_scanner_HONScanResult_ == null)
				cb_onBleScanResult_ILcom_honeywell_mobile_android_ble_scanner_HONScanResult_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr>) n_OnBleScanResult_ILcom_honeywell_mobile_android_ble_scanner_HONScanResult_);
			return cb_onBleScanResult_ILcom_honeywell_mobile_android_ble_scanner_HONScanResult_;
		}

		/// <summary>
		/// Runs when Java calls onBleScanResult: the int passes through unchanged, and both
		/// references are borrowed (DoNotTransfer) and turned into their managed objects before the
		/// override is called.
		/// </summary>
		static void n_OnBleScanResult_ILcom_honeywell_mobile_android_ble_scanner_HONScanResult_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p1 = global::Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONScanResult> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnBleScanResult (p0, p1);
		}
#pragma warning restore 0169

		[Register ("onBleScanResult", "(ILcom/honeywell/mobile/android/ble/scanner/HONScanResult;)V", "GetOnBleScanResult_ILcom_honeywell_mobile_android_ble_scanner_HONScanResult_Handler")]
		public abstract void OnBleScanResult (int p0, global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONScanResult p1);
	}

	/// <summary>
	/// Used when a Java object of this abstract type reaches .NET without a managed subclass behind
	/// it.
	/// </summary>
	[global::Android.Runtime.Register ("com/honeywell/mobile/android/ble/listener/HONScanListener", DoNotGenerateAcw=true)]
	internal class HONScanListenerInvoker : HONScanListener {

		public HONScanListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (HONScanListenerInvoker); }
		}

		static IntPtr id_onBleScanResult_ILcom_honeywell_mobile_android_ble_scanner_HONScanResult_;
		[Register ("onBleScanResult", "(ILcom/honeywell/mobile/android/ble/scanner/HONScanResult;)V", "GetOnBleScanResult_ILcom_honeywell_mobile_android_ble_scanner_HONScanResult_Handler")]
		public override unsafe void OnBleScanResult (int p0, global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONScanResult p1)
		{
			// Looks up the method id once, then calls onBleScanResult on the wrapped Java object
			// with the int and the result's handle.
			if (id_onBleScanResult_ILcom_honeywell_mobile_android_ble_scanner_HONScanResult_ == IntPtr.Zero)
				id_onBleScanResult_ILcom_honeywell_mobile_android_ble_scanner_HONScanResult_ = JNIEnv.GetMethodID (class_ref, "onBleScanResult", "(ILcom/honeywell/mobile/android/ble/scanner/HONScanResult;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod (Handle, id_onBleScanResult_ILcom_honeywell_mobile_android_ble_scanner_HONScanResult_, __args);
		}
	}
}
