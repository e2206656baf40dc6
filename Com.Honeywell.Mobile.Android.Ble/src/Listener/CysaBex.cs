/*
 * Exposes a Java listener class for Bluetooth Low Energy events to managed code, and lets managed
 * subclasses receive those events by overriding virtual methods. Each Java callback is served by
 * three cooperating pieces that share static caches. A managed virtual method forwards the call to
 * the Java implementation. A static n_ method is what Java invokes: it resolves the managed peer
 * and converts the arguments before calling that virtual method. A handler getter wraps the n_
 * method in a delegate once and is named in the Register attribute. Whether a forwarding call is
 * virtual or nonvirtual depends on comparing the runtime type with ThresholdType, which
 * CysaBexInvoker overrides for Java-created instances that have no managed subclass.
 */
using System;
using System.Text;
using Android.Runtime;

namespace Com.Honeywell.Mobile.Android.Ble.Listener
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.honeywell.mobile.android.ble.listener']/class[@name='CysaBex']"
	[global::Android.Runtime.RegisterAttribute ("com/honeywell/mobile/android/ble/listener/CysaBex", DoNotGenerateAcw=true)]
	public abstract class CysaBex : global::Java.Lang.Object {

		/// <summary>
		/// Reference to the Java class. It is IntPtr.Zero until class_ref is first read, and the
		/// stored value is reused after that.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// JNIEnv.FindClass looks the class up only while java_class_handle is still zero and
		/// stores the result there. Every method-ID lookup below and ThresholdClass therefore share
		/// one class reference.
		/// </summary>
		internal new static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/honeywell/mobile/android/ble/listener/CysaBex", ref java_class_handle);
			}
		}

		/// <summary>
		/// Java class whose implementations the nonvirtual branches call. It is paired with
		/// ThresholdType in the dispatch check of each forwarding method.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Type that each forwarding method compares GetType() against. An object whose runtime
		/// type equals it calls Java virtually; any other runtime type is a managed subclass and
		/// takes the nonvirtual branch. CysaBexInvoker returns its own type here, so its instances
		/// take the virtual path.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (CysaBex); }
		}

		/// <summary>
		/// Wraps an existing Java object instead of creating one, and transfer says whether this
		/// peer takes over the passed reference. CysaBexInvoker constructs through here when Java
		/// hands over an instance.
		/// </summary>
		protected CysaBex (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// JNI ID of the Java no-argument constructor, fetched on the first exact-type construction
		/// and reused after that.
		/// </summary>
		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.honeywell.mobile.android.ble.listener']/class[@name='CysaBex']/constructor[@name='CysaBex' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public CysaBex () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means a Java object is already bound to this peer, so creating a
			// second one would replace it.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A managed subclass needs its own Java peer class instantiated so that Java calls
				// reach its overrides; the base class id_ctor would build a plain CysaBex peer
				// that knows nothing of them.
				if (GetType () != typeof (CysaBex)) {
					// Creating the instance by managed type yields the Java counterpart of the
					// subclass as a local reference. TransferLocalRef lets the peer take ownership
					// of that reference instead of leaking it.
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					// The Java constructor runs only after SetHandle has bound the handle. Any
					// callback the constructor makes into managed code can then find this peer.
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// A method ID stays valid for as long as its class is loaded, so it is fetched
				// once and cached in the static field.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				// Only reached when the exact runtime type is CysaBex, which is abstract, so in
				// practice this path serves non-managed construction.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Delegate that Java native registration binds onBleConnected to. It stays null until the
		/// handler getter first runs and is shared by every instance afterwards.
		/// </summary>
		static Delegate cb_onBleConnected_Landroid_bluetooth_BluetoothDevice_;
#pragma warning disable 0169
		/// <summary>
		/// Reached only by name through the Register attribute on OnBleConnected, which is why the
		/// unused-member warning is disabled around it. JNINativeWrapper.CreateDelegate adds the
		/// exception handling needed when control crosses from Java into managed code.
		/// </summary>
		static Delegate GetOnBleConnected_Landroid_bluetooth_BluetoothDevice_Handler ()
		{
			if (cb_onBleConnected_Landroid_bluetooth_BluetoothDevice_ == null)
				cb_onBleConnected_Landroid_bluetooth_BluetoothDevice_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnBleConnected_Landroid_bluetooth_BluetoothDevice_);
			return cb_onBleConnected_Landroid_bluetooth_BluetoothDevice_;
		}

		/// <summary>
		/// Entry point Java reaches when onBleConnected runs on an object whose class is backed by
		/// a managed subclass. Its arguments are JNI references owned by the Java call, hence
		/// DoNotTransfer on each conversion.
		/// </summary>
		static void n_OnBleConnected_Landroid_bluetooth_BluetoothDevice_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// Resolves the managed peer for the Java receiver, creating one through CysaBexInvoker
			// if none is registered.
			var __this = Java.Lang.Object.GetObject<Com.Honeywell.Mobile.Android.Ble.Listener.CysaBex> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// A zero device reference yields a null p0, which is passed on to the override
			// unchanged.
			var p0 = Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Virtual dispatch, so a subclass override runs here. If that override calls the base
			// method, the call travels back to the Java implementation.
			__this.OnBleConnected (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID of the Java onBleConnected, filled on the first call of OnBleConnected and
		/// then reused.
		/// </summary>
		static IntPtr id_onBleConnected_Landroid_bluetooth_BluetoothDevice_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble.listener']/class[@name='CysaBex']/method[@name='onBleConnected' and count(parameter)=1 and parameter[1][@type='android.bluetooth.BluetoothDevice']]"
		[Register ("onBleConnected", "(Landroid/bluetooth/BluetoothDevice;)V", "GetOnBleConnected_Landroid_bluetooth_BluetoothDevice_Handler")]
		public virtual unsafe void OnBleConnected (global::Android.Bluetooth.BluetoothDevice p0)
		{
			if (id_onBleConnected_Landroid_bluetooth_BluetoothDevice_ == IntPtr.Zero)
				id_onBleConnected_Landroid_bluetooth_BluetoothDevice_ = JNIEnv.GetMethodID (class_ref, "onBleConnected", "(Landroid/bluetooth/BluetoothDevice;)V");
			// JNI takes call arguments as a JValue array with one slot per Java parameter.
			// Allocating it on the stack leaves nothing to free afterwards.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Example: a managed subclass overrides OnBleConnected and calls base.OnBleConnected.
			// Its GetType() differs from ThresholdType, so the nonvirtual branch runs the Java
			// CysaBex body; a virtual call would re-enter the managed override without end. A
			// CysaBexInvoker instance matches its own ThresholdType and calls virtually, reaching
			// the Java class the object really has.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_onBleConnected_Landroid_bluetooth_BluetoothDevice_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onBleConnected", "(Landroid/bluetooth/BluetoothDevice;)V"), __args);
		}

		/// <summary>
		/// Cached delegate for onBleDisconnected, created on first use by the getter below.
		/// </summary>
		static Delegate cb_onBleDisconnected_Landroid_bluetooth_BluetoothDevice_;
#pragma warning disable 0169
		/// <summary>
		/// Same lazy creation as the onBleConnected getter, and likewise reached through the
		/// Register attribute on OnBleDisconnected.
		/// </summary>
		static Delegate GetOnBleDisconnected_Landroid_bluetooth_BluetoothDevice_Handler ()
		{
			if (cb_onBleDisconnected_Landroid_bluetooth_BluetoothDevice_ == null)
				cb_onBleDisconnected_Landroid_bluetooth_BluetoothDevice_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnBleDisconnected_Landroid_bluetooth_BluetoothDevice_);
			return cb_onBleDisconnected_Landroid_bluetooth_BluetoothDevice_;
		}

		/// <summary>
		/// Java entry for onBleDisconnected. Like the connected callback, it borrows the JNI
		/// references without taking ownership.
		/// </summary>
		static void n_OnBleDisconnected_Landroid_bluetooth_BluetoothDevice_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = Java.Lang.Object.GetObject<Com.Honeywell.Mobile.Android.Ble.Listener.CysaBex> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Dispatches virtually so that a managed override receives the disconnect.
			__this.OnBleDisconnected (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for the Java onBleDisconnected, fetched once from class_ref.
		/// </summary>
		static IntPtr id_onBleDisconnected_Landroid_bluetooth_BluetoothDevice_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble.listener']/class[@name='CysaBex']/method[@name='onBleDisconnected' and count(parameter)=1 and parameter[1][@type='android.bluetooth.BluetoothDevice']]"
		[Register ("onBleDisconnected", "(Landroid/bluetooth/BluetoothDevice;)V", "GetOnBleDisconnected_Landroid_bluetooth_BluetoothDevice_Handler")]
		public virtual unsafe void OnBleDisconnected (global::Android.Bluetooth.BluetoothDevice p0)
		{
			if (id_onBleDisconnected_Landroid_bluetooth_BluetoothDevice_ == IntPtr.Zero)
				id_onBleDisconnected_Landroid_bluetooth_BluetoothDevice_ = JNIEnv.GetMethodID (class_ref, "onBleDisconnected", "(Landroid/bluetooth/BluetoothDevice;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Same dispatch rule as OnBleConnected. Only an exact ThresholdType match calls Java
			// virtually, which avoids looping back into a managed override.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_onBleDisconnected_Landroid_bluetooth_BluetoothDevice_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onBleDisconnected", "(Landroid/bluetooth/BluetoothDevice;)V"), __args);
		}

		/// <summary>
		/// Cached delegate for onBleError. Its signature carries a trailing int because the Java
		/// int arrives by value rather than as a reference.
		/// </summary>
		static Delegate cb_onBleError_Landroid_bluetooth_BluetoothDevice_Ljava_lang_String_I;
#pragma warning disable 0169
		/// <summary>
		/// Builds the delegate with the five-argument shape that matches the JNI call: environment,
		/// receiver, device, message and code.
		/// </summary>
		static Delegate GetOnBleError_Landroid_bluetooth_BluetoothDevice_Ljava_lang_String_IHandler ()
		{
			if (cb_onBleError_Landroid_bluetooth_BluetoothDevice_Ljava_lang_String_I == null)
				cb_onBleError_Landroid_bluetooth_BluetoothDevice_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_OnBleError_Landroid_bluetooth_BluetoothDevice_Ljava_lang_String_I);
			return cb_onBleError_Landroid_bluetooth_BluetoothDevice_Ljava_lang_String_I;
		}

		/// <summary>
		/// Only the device and message are references that need resolving. The int p2 is used as it
		/// arrives.
		/// </summary>
		static void n_OnBleError_Landroid_bluetooth_BluetoothDevice_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, int p2)
		{
			var __this = Java.Lang.Object.GetObject<Com.Honeywell.Mobile.Android.Ble.Listener.CysaBex> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Copies the Java string into a managed string, while the Java reference stays owned
			// by the calling frame.
			var p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnBleError (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for the Java onBleError with its device, string and int signature.
		/// </summary>
		static IntPtr id_onBleError_Landroid_bluetooth_BluetoothDevice_Ljava_lang_String_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble.listener']/class[@name='CysaBex']/method[@name='onBleError' and count(parameter)=3 and parameter[1][@type='android.bluetooth.BluetoothDevice'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='int']]"
		[Register ("onBleError", "(Landroid/bluetooth/BluetoothDevice;Ljava/lang/String;I)V", "GetOnBleError_Landroid_bluetooth_BluetoothDevice_Ljava_lang_String_IHandler")]
		public virtual unsafe void OnBleError (global::Android.Bluetooth.BluetoothDevice p0, string p1, int p2)
		{
			if (id_onBleError_Landroid_bluetooth_BluetoothDevice_Ljava_lang_String_I == IntPtr.Zero)
				id_onBleError_Landroid_bluetooth_BluetoothDevice_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "onBleError", "(Landroid/bluetooth/BluetoothDevice;Ljava/lang/String;I)V");
			// Creates a Java copy of p1 as a local reference owned by this method. It has to be
			// released once the call returns.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (p0);
				// The slot takes the raw reference made above, not the managed string.
				__args [1] = new JValue (native_p1);
				// The int code goes into the third slot, matching the Java parameter order.
				__args [2] = new JValue (p2);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_onBleError_Landroid_bluetooth_BluetoothDevice_Ljava_lang_String_I, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onBleError", "(Landroid/bluetooth/BluetoothDevice;Ljava/lang/String;I)V"), __args);
			} finally {
				// Deleting in the finally block releases the local reference even when the Java
				// call throws, so repeated error callbacks do not keep references alive.
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		/// <summary>
		/// Cached delegate for onBleNotification, which takes two reference arguments and so uses a
		/// four-parameter delegate shape.
		/// </summary>
		static Delegate cb_onBleNotification_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_;
#pragma warning disable 0169
		/// <summary>
		/// Same caching pattern, reached through the Register attribute on OnBleNotification.
		/// </summary>
		static Delegate GetOnBleNotification_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_Handler ()
		{
			if (cb_onBleNotification_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_ == null)
				cb_onBleNotification_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnBleNotification_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_);
			return cb_onBleNotification_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_;
		}

		/// <summary>
		/// Resolves both the device and the characteristic from borrowed references before calling
		/// the override.
		/// </summary>
		static void n_OnBleNotification_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			var __this = Java.Lang.Object.GetObject<Com.Honeywell.Mobile.Android.Ble.Listener.CysaBex> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The characteristic is converted the same way as the device, so a zero reference
			// becomes null.
			var p1 = Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattCharacteristic> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnBleNotification (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for the Java onBleNotification, cached after first use.
		/// </summary>
		static IntPtr id_onBleNotification_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble.listener']/class[@name='CysaBex']/method[@name='onBleNotification' and count(parameter)=2 and parameter[1][@type='android.bluetooth.BluetoothDevice'] and parameter[2][@type='android.bluetooth.BluetoothGattCharacteristic']]"
		[Register ("onBleNotification", "(Landroid/bluetooth/BluetoothDevice;Landroid/bluetooth/BluetoothGattCharacteristic;)V", "GetOnBleNotification_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_Handler")]
		public virtual unsafe void OnBleNotification (global::Android.Bluetooth.BluetoothDevice p0, global::Android.Bluetooth.BluetoothGattCharacteristic p1)
		{
			if (id_onBleNotification_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_ == IntPtr.Zero)
				id_onBleNotification_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_ = JNIEnv.GetMethodID (class_ref, "onBleNotification", "(Landroid/bluetooth/BluetoothDevice;Landroid/bluetooth/BluetoothGattCharacteristic;)V");
			// Two slots, device then characteristic, in the order the Java signature declares
			// them.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// Same dispatch rule as the other forwarding methods.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_onBleNotification_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onBleNotification", "(Landroid/bluetooth/BluetoothDevice;Landroid/bluetooth/BluetoothGattCharacteristic;)V"), __args);
		}

		/// <summary>
		/// Cached delegate for onBleRead, with the same two-reference shape as onBleNotification.
		/// </summary>
		static Delegate cb_onBleRead_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_;
#pragma warning disable 0169
		/// <summary>
		/// Lazily creates and caches the delegate that the Register attribute on OnBleRead names.
		/// </summary>
		static Delegate GetOnBleRead_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_Handler ()
		{
			if (cb_onBleRead_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_ == null)
				cb_onBleRead_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnBleRead_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_);
			return cb_onBleRead_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_;
		}

		/// <summary>
		/// Java entry for onBleRead. The device and characteristic are borrowed references
		/// converted without ownership.
		/// </summary>
		static void n_OnBleRead_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			var __this = Java.Lang.Object.GetObject<Com.Honeywell.Mobile.Android.Ble.Listener.CysaBex> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			var p1 = Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattCharacteristic> (native_p1, JniHandleOwnership.DoNotTransfer);
			// Dispatches virtually so that a managed override sees the read result.
			__this.OnBleRead (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for the Java onBleRead, fetched once.
		/// </summary>
		static IntPtr id_onBleRead_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble.listener']/class[@name='CysaBex']/method[@name='onBleRead' and count(parameter)=2 and parameter[1][@type='android.bluetooth.BluetoothDevice'] and parameter[2][@type='android.bluetooth.BluetoothGattCharacteristic']]"
		[Register ("onBleRead", "(Landroid/bluetooth/BluetoothDevice;Landroid/bluetooth/BluetoothGattCharacteristic;)V", "GetOnBleRead_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_Handler")]
		public virtual unsafe void OnBleRead (global::Android.Bluetooth.BluetoothDevice p0, global::Android.Bluetooth.BluetoothGattCharacteristic p1)
		{
			if (id_onBleRead_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_ == IntPtr.Zero)
				id_onBleRead_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_ = JNIEnv.GetMethodID (class_ref, "onBleRead", "(Landroid/bluetooth/BluetoothDevice;Landroid/bluetooth/BluetoothGattCharacteristic;)V");
			// Two JValue slots in Java parameter order.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// A subclass type takes the nonvirtual branch to the Java CysaBex body.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_onBleRead_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onBleRead", "(Landroid/bluetooth/BluetoothDevice;Landroid/bluetooth/BluetoothGattCharacteristic;)V"), __args);
		}

		/// <summary>
		/// Cached delegate for onBleReadRSSI. Its int parameter is passed by value.
		/// </summary>
		static Delegate cb_onBleReadRSSI_Landroid_bluetooth_BluetoothDevice_I;
#pragma warning disable 0169
		/// <summary>
		/// Same lazy caching as the other handler getters.
		/// </summary>
		static Delegate GetOnBleReadRSSI_Landroid_bluetooth_BluetoothDevice_IHandler ()
		{
			if (cb_onBleReadRSSI_Landroid_bluetooth_BluetoothDevice_I == null)
				cb_onBleReadRSSI_Landroid_bluetooth_BluetoothDevice_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_OnBleReadRSSI_Landroid_bluetooth_BluetoothDevice_I);
			return cb_onBleReadRSSI_Landroid_bluetooth_BluetoothDevice_I;
		}

		/// <summary>
		/// Only the device needs resolving; the int p1 is passed through as it arrives.
		/// </summary>
		static void n_OnBleReadRSSI_Landroid_bluetooth_BluetoothDevice_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			var __this = Java.Lang.Object.GetObject<Com.Honeywell.Mobile.Android.Ble.Listener.CysaBex> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnBleReadRSSI (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for the Java onBleReadRSSI, cached after the first call.
		/// </summary>
		static IntPtr id_onBleReadRSSI_Landroid_bluetooth_BluetoothDevice_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble.listener']/class[@name='CysaBex']/method[@name='onBleReadRSSI' and count(parameter)=2 and parameter[1][@type='android.bluetooth.BluetoothDevice'] and parameter[2][@type='int']]"
		[Register ("onBleReadRSSI", "(Landroid/bluetooth/BluetoothDevice;I)V", "GetOnBleReadRSSI_Landroid_bluetooth_BluetoothDevice_IHandler")]
		public virtual unsafe void OnBleReadRSSI (global::Android.Bluetooth.BluetoothDevice p0, int p1)
		{
			if (id_onBleReadRSSI_Landroid_bluetooth_BluetoothDevice_I == IntPtr.Zero)
				id_onBleReadRSSI_Landroid_bluetooth_BluetoothDevice_I = JNIEnv.GetMethodID (class_ref, "onBleReadRSSI", "(Landroid/bluetooth/BluetoothDevice;I)V");
			// The device fills the first slot and the int the second.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// Same dispatch rule, so a base call from an override reaches the Java body.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_onBleReadRSSI_Landroid_bluetooth_BluetoothDevice_I, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onBleReadRSSI", "(Landroid/bluetooth/BluetoothDevice;I)V"), __args);
		}

		/// <summary>
		/// Cached delegate for onBleWrite, with the same four-parameter shape as the read and
		/// notification callbacks.
		/// </summary>
		static Delegate cb_onBleWrite_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_;
#pragma warning disable 0169
		/// <summary>
		/// Creates the onBleWrite delegate once and returns the cached one afterwards.
		/// </summary>
		static Delegate GetOnBleWrite_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_Handler ()
		{
			if (cb_onBleWrite_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_ == null)
				cb_onBleWrite_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnBleWrite_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_);
			return cb_onBleWrite_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_;
		}

		/// <summary>
		/// Java entry for onBleWrite, converting the borrowed device and characteristic references.
		/// </summary>
		static void n_OnBleWrite_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			var __this = Java.Lang.Object.GetObject<Com.Honeywell.Mobile.Android.Ble.Listener.CysaBex> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			var p1 = Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattCharacteristic> (native_p1, JniHandleOwnership.DoNotTransfer);
			// Virtual call, so a managed override handles the write result.
			__this.OnBleWrite (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for the Java onBleWrite, fetched on the first call.
		/// </summary>
		static IntPtr id_onBleWrite_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble.listener']/class[@name='CysaBex']/method[@name='onBleWrite' and count(parameter)=2 and parameter[1][@type='android.bluetooth.BluetoothDevice'] and parameter[2][@type='android.bluetooth.BluetoothGattCharacteristic']]"
		[Register ("onBleWrite", "(Landroid/bluetooth/BluetoothDevice;Landroid/bluetooth/BluetoothGattCharacteristic;)V", "GetOnBleWrite_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_Handler")]
		public virtual unsafe void OnBleWrite (global::Android.Bluetooth.BluetoothDevice p0, global::Android.Bluetooth.BluetoothGattCharacteristic p1)
		{
			if (id_onBleWrite_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_ == IntPtr.Zero)
				id_onBleWrite_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_ = JNIEnv.GetMethodID (class_ref, "onBleWrite", "(Landroid/bluetooth/BluetoothDevice;Landroid/bluetooth/BluetoothGattCharacteristic;)V");
			// Two slots, device then characteristic.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// Same threshold comparison as the other forwarding methods.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_onBleWrite_Landroid_bluetooth_BluetoothDevice_Landroid_bluetooth_BluetoothGattCharacteristic_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onBleWrite", "(Landroid/bluetooth/BluetoothDevice;Landroid/bluetooth/BluetoothGattCharacteristic;)V"), __args);
		}

		/// <summary>
		/// Cached delegate for onMtuChanged, carrying two trailing ints that are passed by value.
		/// </summary>
		static Delegate cb_onMtuChanged_Landroid_bluetooth_BluetoothDevice_II;
#pragma warning disable 0169
		/// <summary>
		/// The Action shape here is environment, receiver, device and two ints, matching the n_
		/// method below.
		/// </summary>
		static Delegate GetOnMtuChanged_Landroid_bluetooth_BluetoothDevice_IIHandler ()
		{
			if (cb_onMtuChanged_Landroid_bluetooth_BluetoothDevice_II == null)
				cb_onMtuChanged_Landroid_bluetooth_BluetoothDevice_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, int>) n_OnMtuChanged_Landroid_bluetooth_BluetoothDevice_II);
			return cb_onMtuChanged_Landroid_bluetooth_BluetoothDevice_II;
		}

		/// <summary>
		/// Both int arguments pass through unchanged; only the device is resolved from a borrowed
		/// reference.
		/// </summary>
		static void n_OnMtuChanged_Landroid_bluetooth_BluetoothDevice_II (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2)
		{
			var __this = Java.Lang.Object.GetObject<Com.Honeywell.Mobile.Android.Ble.Listener.CysaBex> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnMtuChanged (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for the Java onMtuChanged with its device and two int parameters.
		/// </summary>
		static IntPtr id_onMtuChanged_Landroid_bluetooth_BluetoothDevice_II;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble.listener']/class[@name='CysaBex']/method[@name='onMtuChanged' and count(parameter)=3 and parameter[1][@type='android.bluetooth.BluetoothDevice'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("onMtuChanged", "(Landroid/bluetooth/BluetoothDevice;II)V", "GetOnMtuChanged_Landroid_bluetooth_BluetoothDevice_IIHandler")]
		public virtual unsafe void OnMtuChanged (global::Android.Bluetooth.BluetoothDevice p0, int p1, int p2)
		{
			if (id_onMtuChanged_Landroid_bluetooth_BluetoothDevice_II == IntPtr.Zero)
				id_onMtuChanged_Landroid_bluetooth_BluetoothDevice_II = JNIEnv.GetMethodID (class_ref, "onMtuChanged", "(Landroid/bluetooth/BluetoothDevice;II)V");
			// Three slots: the device, then the two ints in the order the Java signature lists
			// them.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			// Same dispatch rule as the other forwarding methods; a managed subclass reaches the
			// Java body without re-entering its override.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_onMtuChanged_Landroid_bluetooth_BluetoothDevice_II, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onMtuChanged", "(Landroid/bluetooth/BluetoothDevice;II)V"), __args);
		}

	}
}
