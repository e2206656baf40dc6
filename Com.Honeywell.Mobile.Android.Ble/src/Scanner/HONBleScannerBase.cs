/*
 * Exposes a Java scanner class to managed code as an abstract wrapper, along with a nested
 * callback wrapper whose task type implements IRunnable. Calls from managed code into Java look up
 * a JNI method ID once, cache it in a static field and invoke it on the wrapped handle. Calls from
 * Java into managed code go through static n_ methods, which turn raw handles back into wrapper
 * objects and dispatch to the abstract or virtual member. The static Scanner property gets an
 * instance from Java, and HONBleScannerBaseInvoker supplies the concrete calls when a Java object
 * has no managed subclass. Class references and method IDs are resolved lazily on first use, so no
 * setup call is needed beforehand.
 */
using System;
using Android.Runtime;

namespace Com.Honeywell.Mobile.Android.Ble.Scanner
{
	/// <summary>
	/// Maps this type onto the existing Java class; DoNotGenerateAcw=true stops the build from
	/// emitting a Java callable wrapper, because the Java class already exists.
	/// </summary>
	[global::Android.Runtime.Register ("com/honeywell/mobile/android/ble/scanner/HONBleScannerBase", DoNotGenerateAcw=true)]
	public abstract class HONBleScannerBase : Java.Lang.Object
	{
		/// <summary>
		/// Stays IntPtr.Zero until class_ref first runs; FindClass then fills it through the ref
		/// parameter, and later reads reuse it. The new modifier hides the same-named field
		/// inherited from Java.Lang.Object.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/honeywell/mobile/android/ble/scanner/HONBleScannerBase", ref java_class_handle);
			}
		}

		/// <summary>
		/// Together with ThresholdType, tells the Java.Lang.Object machinery which Java class and
		/// managed type mark the boundary between this wrapper and any managed subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (HONBleScannerBase); }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer decides whether the wrapper takes over,
		/// copies or leaves that reference.
		/// </summary>
		protected HONBleScannerBase (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Static method ID for getScanner, looked up once on first access to Scanner.
		/// </summary>
		static IntPtr id_getScanner;
		public static unsafe global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONBleScannerBase Scanner {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble.scanner']/class[@name='HONBleScannerBase']/method[@name='getScanner' and count(parameter)=0]"
			[Register ("getScanner", "()Lcom/honeywell/mobile/android/ble/scanner/HONBleScannerBase;", "GetGetScannerHandler")]
			get {
				if (id_getScanner == IntPtr.Zero)
					id_getScanner = JNIEnv.GetStaticMethodID (class_ref, "getScanner", "()Lcom/honeywell/mobile/android/ble/scanner/HONBleScannerBase;");
				// TransferLocalRef hands the local reference returned by the call to the wrapper,
				// so the caller must not release it. Because this class is abstract, GetObject
				// wraps a plain Java instance through the invoker type.
				return Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONBleScannerBase> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getScanner), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Holding the delegate in a static field makes every native registration reuse one
		/// instance and keeps it reachable for as long as Java may call it.
		/// </summary>
		static Delegate cb_flushPendingScanResults_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_;
#pragma warning disable 0169
		/// <summary>
		/// Named by the third argument of the Register attribute on FlushPendingScanResults; the
		/// runtime calls it by that name when it binds the Java method to a managed subclass.
		/// </summary>
		static Delegate GetFlushPendingScanResults_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_Handler ()
		{
			if (cb_flushPendingScanResults_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ == null)
				cb_flushPendingScanResults_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_FlushPendingScanResults_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_);
			return cb_flushPendingScanResults_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_;
		}

		/// <summary>
		/// Java calls this entry point with raw handles. DoNotTransfer is used because JNI owns
		/// both references only for the length of the call, so the wrappers must not release them.
		/// </summary>
		static void n_FlushPendingScanResults_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONBleScannerBase __this = global::Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONBleScannerBase> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener p0 = global::Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Virtual dispatch reaches the managed override of the abstract method.
			__this.FlushPendingScanResults (p0);
		}
#pragma warning restore 0169

		static Delegate cb_stopScanInternal_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_;
#pragma warning disable 0169
		/// <summary>
		/// Follows the same lazy, cached pattern as the flush handler above, bound to
		/// stopScanInternal.
		/// </summary>
		static Delegate GetStopScanInternal_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_Handler ()
		{
			if (cb_stopScanInternal_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ == null)
				cb_stopScanInternal_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_StopScanInternal_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_);
			return cb_stopScanInternal_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_;
		}

		/// <summary>
		/// Converts both handles without taking ownership, then forwards to the managed
		/// StopScanInternal override.
		/// </summary>
		static void n_StopScanInternal_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONBleScannerBase __this = global::Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONBleScannerBase> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener p0 = global::Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.StopScanInternal (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble.scanner']/class[@name='HONBleScannerBase']/method[@name='flushPendingScanResults' and count(parameter)=1 and parameter[1][@type='com.honeywell.mobile.android.ble.listener.HONScanListener']]"
		[Register ("flushPendingScanResults", "(Lcom/honeywell/mobile/android/ble/listener/HONScanListener;)V", "GetFlushPendingScanResults_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_Handler")]
		public abstract void FlushPendingScanResults (global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble.scanner']/class[@name='HONBleScannerBase']/method[@name='stopScanInternal' and count(parameter)=1 and parameter[1][@type='com.honeywell.mobile.android.ble.listener.HONScanListener']]"
		[Register ("stopScanInternal", "(Lcom/honeywell/mobile/android/ble/listener/HONScanListener;)V", "GetStopScanInternal_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_Handler")]
		public abstract void StopScanInternal (global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener p0);

		/// <summary>
		/// Wraps the nested Java callback class; only the handle constructor is shown, and it
		/// chiefly contains MatchLostNotifierTask.
		/// </summary>
		[global::Android.Runtime.Register ("com/honeywell/mobile/android/ble/scanner/HONBleScannerBase$ScanCallbackWrapper", DoNotGenerateAcw=true)]
		public class ScanCallbackWrapper : global::Java.Lang.Object
		{
			protected ScanCallbackWrapper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			[global::Android.Runtime.Register ("com/honeywell/mobile/android/ble/scanner/HONBleScannerBase$ScanCallbackWrapper$MatchLostNotifierTask", DoNotGenerateAcw=true)]
			public class MatchLostNotifierTask : global::Java.Lang.Object, global::Java.Lang.IRunnable
			{
				/// <summary>
				/// Cached class reference for the nested task class, filled on the first read of
				/// class_ref.
				/// </summary>
				internal new static IntPtr java_class_handle;
				internal new static IntPtr class_ref {
					get {
						return JNIEnv.FindClass ("com/honeywell/mobile/android/ble/scanner/HONBleScannerBase$ScanCallbackWrapper$MatchLostNotifierTask", ref java_class_handle);
					}
				}

				protected override IntPtr ThresholdClass {
					get { return class_ref; }
				}

				protected override global::System.Type ThresholdType {
					get { return typeof (MatchLostNotifierTask); }
				}

				protected MatchLostNotifierTask (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
				{
				}

				/// <summary>
				/// Delegate behind GetRunHandler, created once so that Java's run call can reach a
				/// managed Run override.
				/// </summary>
				static Delegate cb_run;
#pragma warning disable 0169
				static Delegate GetRunHandler ()
				{
					if (cb_run == null)
						cb_run = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Run);
					return cb_run;
				}

				/// <summary>
				/// Resolves the task wrapper from the handle without taking ownership and calls
				/// Run, which may be a managed override.
				/// </summary>
				static void n_Run (IntPtr jnienv, IntPtr native__this)
				{
					global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONBleScannerBase.ScanCallbackWrapper.MatchLostNotifierTask __this = global::Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONBleScannerBase.ScanCallbackWrapper.MatchLostNotifierTask> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
					__this.Run ();
				}
#pragma warning restore 0169

				/// <summary>
				/// Cached only for the exact-type path in Run; the subclass path below looks up its
				/// ID on every call.
				/// </summary>
				static IntPtr id_run;
				// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble.scanner']/class[@name='HONBleScannerBase.ScanCallbackWrapper.MatchLostNotifierTask']/method[@name='run' and count(parameter)=0]"
				[Register ("run", "()V", "GetRunHandler")]
				public virtual unsafe void Run ()
				{
					if (id_run == IntPtr.Zero)
						id_run = JNIEnv.GetMethodID (class_ref, "run", "()V");
					// Example: if a managed subclass overrides Run and calls base.Run(), GetType()
					// differs from ThresholdType, so the non-virtual call runs the Java class's
					// own run. A virtual call here would dispatch back into the override and
					// recurse without end.
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_run);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "run", "()V"));
				}
			}
		}
	}

	/// <summary>
	/// Registered under the same Java name, this is the concrete type used to wrap Java instances
	/// of the abstract class when no managed subclass exists.
	/// </summary>
	[global::Android.Runtime.Register ("com/honeywell/mobile/android/ble/scanner/HONBleScannerBase", DoNotGenerateAcw=true)]
	internal class HONBleScannerBaseInvoker : HONBleScannerBase {
		public HONBleScannerBaseInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// Reports the invoker's own type, so threshold checks treat it as the wrapper and not as a
		/// user subclass.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (HONBleScannerBaseInvoker); }
		}

		static IntPtr id_flushPendingScanResults_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble.scanner']/class[@name='HONBleScannerBase']/method[@name='flushPendingScanResults' and count(parameter)=1 and parameter[1][@type='com.honeywell.mobile.android.ble.listener.HONScanListener']]"
		[Register ("flushPendingScanResults", "(Lcom/honeywell/mobile/android/ble/listener/HONScanListener;)V", "GetFlushPendingScanResults_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_Handler")]
		public override unsafe void FlushPendingScanResults (global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener p0)
		{
			// class_ref is inherited from HONBleScannerBase, so the ID is resolved on that Java
			// class. CallVoidMethod then dispatches virtually to whichever Java subclass the
			// handle actually is.
			if (id_flushPendingScanResults_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ == IntPtr.Zero)
				id_flushPendingScanResults_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ = JNIEnv.GetMethodID (class_ref, "flushPendingScanResults", "(Lcom/honeywell/mobile/android/ble/listener/HONScanListener;)V");
			// A one-slot argument array on the stack, valid only for this call, carries p0's Java
			// reference into the call.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (  Handle, id_flushPendingScanResults_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_, __args);
		}

		static IntPtr id_stopScanInternal_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble.scanner']/class[@name='HONBleScannerBase']/method[@name='stopScanInternal' and count(parameter)=1 and parameter[1][@type='com.honeywell.mobile.android.ble.listener.HONScanListener']]"
		[Register ("stopScanInternal", "(Lcom/honeywell/mobile/android/ble/listener/HONScanListener;)V", "GetStopScanInternal_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_Handler")]
		public override unsafe void StopScanInternal (global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener p0)
		{
			// Same lazy lookup as the flush call, resolved against the base Java class so that
			// Java subclasses receive the call.
			if (id_stopScanInternal_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ == IntPtr.Zero)
				id_stopScanInternal_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ = JNIEnv.GetMethodID (class_ref, "stopScanInternal", "(Lcom/honeywell/mobile/android/ble/listener/HONScanListener;)V");
			// The single JValue slot holds p0 for the duration of the JNI call only.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (  Handle, id_stopScanInternal_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_, __args);
		}

	}
}
