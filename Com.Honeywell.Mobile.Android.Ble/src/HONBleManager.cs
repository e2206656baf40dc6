using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Honeywell.Mobile.Android.Ble
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']"
	[global::Android.Runtime.Register ("com/honeywell/mobile/android/ble/HONBleManager", DoNotGenerateAcw=true)]
	public class HONBleManager : global::Java.Lang.Object, global::Java.IO.ICloseable {

		// Disabled warning for the following fields because both a field and a constant exist with the same name in the Java
		#pragma warning disable 108
		// Metadata.xml XPath field reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/field[@name='DEBUG_LEVEL_D']"
		[Register ("DEBUG_LEVEL_D")]
		public const sbyte DebugLevelD = 8;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/field[@name='DEBUG_LEVEL_E']"
		[Register ("DEBUG_LEVEL_E")]
		public const sbyte DebugLevelE = 1;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/field[@name='DEBUG_LEVEL_I']"
		[Register ("DEBUG_LEVEL_I")]
		public const sbyte DebugLevelI = 4;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/field[@name='DEBUG_LEVEL_N']"
		[Register ("DEBUG_LEVEL_N")]
		public const sbyte DebugLevelN = 0;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/field[@name='DEBUG_LEVEL_V']"
		[Register ("DEBUG_LEVEL_V")]
		public static sbyte DebugLevelV {
			// Unlike the neighbouring levels, which are C# constants copied into each caller at
			// compile time, V is read from the Java static byte field on every access, so callers
			// get whatever value the Java class holds at that moment.
			get {
				// A zero ID means the field has not been resolved yet; the first access resolves
				// it with the JNI type code B, which must match a Java byte, and every later
				// access reuses the cached ID.
				if (DEBUG_LEVEL_V_jfieldId == IntPtr.Zero)
					DEBUG_LEVEL_V_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "DEBUG_LEVEL_V", "B");
				// The Java byte comes back as a signed 8-bit value, which is why the property type
				// is sbyte; a Java value of -1 stays -1 here instead of becoming 255.
				return JNIEnv.GetStaticByteField (class_ref, DEBUG_LEVEL_V_jfieldId);
			}
			// Writing the property stores into the Java static field itself, so the new value is
			// seen by Java code reading DEBUG_LEVEL_V, not only by managed callers.
			set {
				// Getter and setter share one cached ID, so whichever of them runs first does the
				// lookup and the other simply reuses it.
				if (DEBUG_LEVEL_V_jfieldId == IntPtr.Zero)
					DEBUG_LEVEL_V_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "DEBUG_LEVEL_V", "B");
				// The sbyte type of value selects the byte-sized JNI store, which matches the B
				// signature used in the lookup above.
				JNIEnv.SetStaticField (class_ref, DEBUG_LEVEL_V_jfieldId, value);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/field[@name='DEBUG_LEVEL_W']"
		[Register ("DEBUG_LEVEL_W")]
		public const sbyte DebugLevelW = 2;
		/// <summary>
		/// Field ID cache for DEBUG_LEVEL_V, shared by the getter and setter; it is static, so one
		/// lookup serves the whole process, and nothing here resets it.
		/// </summary>
		static IntPtr DEBUG_LEVEL_V_jfieldId;
		#pragma warning restore 108

		/// <summary>
		/// Field ID cache for mDebugLevel; stays zero until MDebugLevel is first read or written.
		/// </summary>
		static IntPtr mDebugLevel_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/field[@name='mDebugLevel']"
		[Register ("mDebugLevel")]
		public static sbyte MDebugLevel {
			// Same lazy lookup as DebugLevelV, but aimed at the Java static field mDebugLevel, so
			// a read returns the live value shared by every Java user of the class.
			get {
				if (mDebugLevel_jfieldId == IntPtr.Zero)
					mDebugLevel_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "mDebugLevel", "B");
				// The stored Java byte is returned as a signed value without range checks or
				// conversion.
				return JNIEnv.GetStaticByteField (class_ref, mDebugLevel_jfieldId);
			}
			// Assigning here changes the level for the Java class as a whole, since the field is
			// static and there is no per-instance copy.
			set {
				if (mDebugLevel_jfieldId == IntPtr.Zero)
					mDebugLevel_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "mDebugLevel", "B");
				// The write goes straight into Java; no managed copy is kept, so the next read
				// fetches the value from Java again.
				JNIEnv.SetStaticField (class_ref, mDebugLevel_jfieldId, value);
			}
		}

		/// <summary>
		/// Holds the Java class reference after FindClass has resolved it; every method and field
		/// lookup in this class goes through class_ref and therefore through this cache.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// FindClass fills java_class_handle on the first call and returns the stored
				// handle afterwards, so repeated uses of class_ref do not search for the class
				// again.
				return JNIEnv.FindClass ("com/honeywell/mobile/android/ble/HONBleManager", ref java_class_handle);
			}
		}

		/// <summary>
		/// Together with ThresholdType this decides the call style in every instance method: this
		/// Java class is the one whose own implementation runs when a call must bypass Java's
		/// virtual dispatch.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Compared with the object's runtime type; equality means the object is exactly this
		/// wrapper with no managed subclass overriding anything, so a plain virtual Java call is
		/// correct.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (HONBleManager); }
		}

		/// <summary>
		/// Adopts an existing Java object reference instead of creating one; transfer states
		/// whether the wrapper takes over the JNI reference or leaves it with its owner.
		/// </summary>
		protected HONBleManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Delegate cache for the one-argument bleConnect callback; being static, it is built once,
		/// reused for every registration, and kept reachable for as long as Java may call it.
		/// </summary>
		static Delegate cb_bleConnect_Landroid_bluetooth_BluetoothDevice_;
#pragma warning disable 169
		/// <summary>
		/// Reached by name through the third argument of the Register attribute on BleConnect, not
		/// from C# code; it gives the runtime the delegate Java uses to call a managed override of
		/// BleConnect.
		/// </summary>
		static Delegate GetBleConnect_Landroid_bluetooth_BluetoothDevice_Handler ()
		{
			// The Action type lists the JNIEnv pointer, the Java this and one object handle,
			// matching the one parameter of the Java method; a mismatch would make the callback
			// read its arguments from the wrong positions.
			if (cb_bleConnect_Landroid_bluetooth_BluetoothDevice_ == null)
				cb_bleConnect_Landroid_bluetooth_BluetoothDevice_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_BleConnect_Landroid_bluetooth_BluetoothDevice_);
			return cb_bleConnect_Landroid_bluetooth_BluetoothDevice_;
		}

		/// <summary>
		/// Entry point when Java calls bleConnect on an object whose managed type overrides
		/// BleConnect: it recovers the managed peer and the device from raw handles and forwards to
		/// the virtual method so the override runs.
		/// </summary>
		static void n_BleConnect_Landroid_bluetooth_BluetoothDevice_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// DoNotTransfer because both handles belong to the calling Java frame; the wrappers
			// only borrow them and must not delete them.
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// A zero device handle gives a null BluetoothDevice, which is passed on to the
			// override unchanged.
			global::Android.Bluetooth.BluetoothDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.BleConnect (p0);
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID cache for bleConnect with signature (BluetoothDevice)V: one device argument,
		/// no result.
		/// </summary>
		static IntPtr id_bleConnect_Landroid_bluetooth_BluetoothDevice_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='bleConnect' and count(parameter)=1 and parameter[1][@type='android.bluetooth.BluetoothDevice']]"
		[Register ("bleConnect", "(Landroid/bluetooth/BluetoothDevice;)V", "GetBleConnect_Landroid_bluetooth_BluetoothDevice_Handler")]
		public virtual unsafe void BleConnect (global::Android.Bluetooth.BluetoothDevice p0)
		{
			// Resolved against class_ref, so the ID names this class's declaration and serves the
			// virtual call on any Java object of this class or its subclasses.
			if (id_bleConnect_Landroid_bluetooth_BluetoothDevice_ == IntPtr.Zero)
				id_bleConnect_Landroid_bluetooth_BluetoothDevice_ = JNIEnv.GetMethodID (class_ref, "bleConnect", "(Landroid/bluetooth/BluetoothDevice;)V");
			// The argument block lives on the stack only for this call; JNI reads it during the
			// call and does not keep it afterwards.
			JValue* __args = stackalloc JValue [1];
			// JValue carries the device's Java handle, which is how JNI expects an object
			// argument.
			__args [0] = new JValue (p0);
			// Exact type match makes a virtual JNI call, so Java dispatches through its own class
			// hierarchy. A managed subclass instead takes the non-virtual path, which runs this
			// class's Java bleConnect directly; this matters when a subclass override calls
			// base.BleConnect, because a virtual call would go back into the managed override
			// through the n_ callback and recurse without end.
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_bleConnect_Landroid_bluetooth_BluetoothDevice_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "bleConnect", "(Landroid/bluetooth/BluetoothDevice;)V"), __args);
		}

		/// <summary>
		/// Separate delegate cache for the two-argument bleConnect, since each Java signature needs
		/// its own callback.
		/// </summary>
		static Delegate cb_bleConnect_Landroid_bluetooth_BluetoothDevice_Z;
#pragma warning disable 169
		/// <summary>
		/// Handler named by the Register attribute of BleConnect(device, bool); its Action type
		/// adds a bool for the Java boolean parameter Z.
		/// </summary>
		static Delegate GetBleConnect_Landroid_bluetooth_BluetoothDevice_ZHandler ()
		{
			// The delegate is created on the first request only; later requests return the same
			// instance.
			if (cb_bleConnect_Landroid_bluetooth_BluetoothDevice_Z == null)
				cb_bleConnect_Landroid_bluetooth_BluetoothDevice_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, bool>) n_BleConnect_Landroid_bluetooth_BluetoothDevice_Z);
			return cb_bleConnect_Landroid_bluetooth_BluetoothDevice_Z;
		}

		/// <summary>
		/// The Java boolean arrives already converted to bool; only the object handle has to become
		/// a managed wrapper before the override is called with both values in their Java order.
		/// </summary>
		static void n_BleConnect_Landroid_bluetooth_BluetoothDevice_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
		{
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The call is virtual on the managed side, so a subclass override runs even though the
			// call began in Java.
			__this.BleConnect (p0, p1);
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID for bleConnect(BluetoothDevice, boolean); the trailing Z in the signature is
		/// what separates this overload from the one-argument form.
		/// </summary>
		static IntPtr id_bleConnect_Landroid_bluetooth_BluetoothDevice_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='bleConnect' and count(parameter)=2 and parameter[1][@type='android.bluetooth.BluetoothDevice'] and parameter[2][@type='boolean']]"
		[Register ("bleConnect", "(Landroid/bluetooth/BluetoothDevice;Z)V", "GetBleConnect_Landroid_bluetooth_BluetoothDevice_ZHandler")]
		public virtual unsafe void BleConnect (global::Android.Bluetooth.BluetoothDevice p0, bool p1)
		{
			if (id_bleConnect_Landroid_bluetooth_BluetoothDevice_Z == IntPtr.Zero)
				id_bleConnect_Landroid_bluetooth_BluetoothDevice_Z = JNIEnv.GetMethodID (class_ref, "bleConnect", "(Landroid/bluetooth/BluetoothDevice;Z)V");
			// Two slots, the device handle first and the flag second, in the order the Java
			// signature lists them; swapping them would hand JNI a boolean where it expects an
			// object.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// Same dispatch choice as the one-argument overload; the non-virtual branch looks up
			// its method ID by name and signature on each call rather than using the cached field.
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_bleConnect_Landroid_bluetooth_BluetoothDevice_Z, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "bleConnect", "(Landroid/bluetooth/BluetoothDevice;Z)V"), __args);
		}

		/// <summary>
		/// Callback cache for bleDisconnect(BluetoothDevice), mirroring the connect pair but
		/// pointing at n_BleDisconnect.
		/// </summary>
		static Delegate cb_bleDisconnect_Landroid_bluetooth_BluetoothDevice_;
#pragma warning disable 169
		/// <summary>
		/// Returned to the runtime when a managed subclass overrides BleDisconnect, so that Java's
		/// bleDisconnect reaches the override.
		/// </summary>
		static Delegate GetBleDisconnect_Landroid_bluetooth_BluetoothDevice_Handler ()
		{
			if (cb_bleDisconnect_Landroid_bluetooth_BluetoothDevice_ == null)
				cb_bleDisconnect_Landroid_bluetooth_BluetoothDevice_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_BleDisconnect_Landroid_bluetooth_BluetoothDevice_);
			return cb_bleDisconnect_Landroid_bluetooth_BluetoothDevice_;
		}

		/// <summary>
		/// Converts the calling frame's handles and forwards to the virtual BleDisconnect, so a
		/// managed override runs even though Java started the call.
		/// </summary>
		static void n_BleDisconnect_Landroid_bluetooth_BluetoothDevice_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// Borrowed handle, DoNotTransfer, as in the connect callbacks: the Java caller keeps
			// ownership.
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.BleDisconnect (p0);
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID for the void one-argument bleDisconnect; looked up once and shared by all
		/// instances.
		/// </summary>
		static IntPtr id_bleDisconnect_Landroid_bluetooth_BluetoothDevice_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='bleDisconnect' and count(parameter)=1 and parameter[1][@type='android.bluetooth.BluetoothDevice']]"
		[Register ("bleDisconnect", "(Landroid/bluetooth/BluetoothDevice;)V", "GetBleDisconnect_Landroid_bluetooth_BluetoothDevice_Handler")]
		public virtual unsafe void BleDisconnect (global::Android.Bluetooth.BluetoothDevice p0)
		{
			if (id_bleDisconnect_Landroid_bluetooth_BluetoothDevice_ == IntPtr.Zero)
				id_bleDisconnect_Landroid_bluetooth_BluetoothDevice_ = JNIEnv.GetMethodID (class_ref, "bleDisconnect", "(Landroid/bluetooth/BluetoothDevice;)V");
			// One slot, the device handle.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// CallVoidMethod returns nothing, so a caller learns of a problem on the Java side
			// only through a thrown exception.
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_bleDisconnect_Landroid_bluetooth_BluetoothDevice_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "bleDisconnect", "(Landroid/bluetooth/BluetoothDevice;)V"), __args);
		}

		/// <summary>
		/// Callback cache for bleDisconnect(BluetoothDevice, boolean).
		/// </summary>
		static Delegate cb_bleDisconnect_Landroid_bluetooth_BluetoothDevice_Z;
#pragma warning disable 169
		/// <summary>
		/// Handler named by the Register attribute of the two-argument BleDisconnect; the Action
		/// includes the bool for Z.
		/// </summary>
		static Delegate GetBleDisconnect_Landroid_bluetooth_BluetoothDevice_ZHandler ()
		{
			if (cb_bleDisconnect_Landroid_bluetooth_BluetoothDevice_Z == null)
				cb_bleDisconnect_Landroid_bluetooth_BluetoothDevice_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, bool>) n_BleDisconnect_Landroid_bluetooth_BluetoothDevice_Z);
			return cb_bleDisconnect_Landroid_bluetooth_BluetoothDevice_Z;
		}

		/// <summary>
		/// Same conversion as the one-argument disconnect callback, with the boolean passed
		/// straight through as p1.
		/// </summary>
		static void n_BleDisconnect_Landroid_bluetooth_BluetoothDevice_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
		{
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.BleDisconnect (p0, p1);
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID for bleDisconnect with the (BluetoothDevice, boolean)V signature.
		/// </summary>
		static IntPtr id_bleDisconnect_Landroid_bluetooth_BluetoothDevice_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='bleDisconnect' and count(parameter)=2 and parameter[1][@type='android.bluetooth.BluetoothDevice'] and parameter[2][@type='boolean']]"
		[Register ("bleDisconnect", "(Landroid/bluetooth/BluetoothDevice;Z)V", "GetBleDisconnect_Landroid_bluetooth_BluetoothDevice_ZHandler")]
		public virtual unsafe void BleDisconnect (global::Android.Bluetooth.BluetoothDevice p0, bool p1)
		{
			if (id_bleDisconnect_Landroid_bluetooth_BluetoothDevice_Z == IntPtr.Zero)
				id_bleDisconnect_Landroid_bluetooth_BluetoothDevice_Z = JNIEnv.GetMethodID (class_ref, "bleDisconnect", "(Landroid/bluetooth/BluetoothDevice;Z)V");
			// Two-slot argument block in Java parameter order: device, then flag.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// Exact type makes a virtual Java call; a managed subclass runs this class's Java
			// implementation directly so a base call cannot loop back into its override.
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_bleDisconnect_Landroid_bluetooth_BluetoothDevice_Z, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "bleDisconnect", "(Landroid/bluetooth/BluetoothDevice;Z)V"), __args);
		}

		/// <summary>
		/// Callback cache for bleEnableNotification; the delegate is a Func because the Java method
		/// returns a boolean that has to travel back to Java.
		/// </summary>
		static Delegate cb_bleEnableNotification_Landroid_bluetooth_BluetoothDevice_ZLandroid_os_ParcelUuid_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_;
#pragma warning disable 169
		/// <summary>
		/// The Func type lists, in order, the JNIEnv pointer, the Java this, the device handle, the
		/// bool, three ParcelUuid handles and the bool result, matching the Java signature position
		/// by position.
		/// </summary>
		static Delegate GetBleEnableNotification_Landroid_bluetooth_BluetoothDevice_ZLandroid_os_ParcelUuid_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_Handler ()
		{
			// Built on the first request only, then reused for each later registration.
			if (cb_bleEnableNotification_Landroid_bluetooth_BluetoothDevice_ZLandroid_os_ParcelUuid_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_ == null)
				cb_bleEnableNotification_Landroid_bluetooth_BluetoothDevice_ZLandroid_os_ParcelUuid_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool, IntPtr, IntPtr, IntPtr, bool>) n_BleEnableNotification_Landroid_bluetooth_BluetoothDevice_ZLandroid_os_ParcelUuid_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_);
			return cb_bleEnableNotification_Landroid_bluetooth_BluetoothDevice_ZLandroid_os_ParcelUuid_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_;
		}

		/// <summary>
		/// Converts the five Java arguments, the device and three ParcelUuid values from handles
		/// and the boolean directly, then returns the override's result to Java unchanged.
		/// </summary>
		static bool n_BleEnableNotification_Landroid_bluetooth_BluetoothDevice_ZLandroid_os_ParcelUuid_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1, IntPtr native_p2, IntPtr native_p3, IntPtr native_p4)
		{
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The three ParcelUuid handles are wrapped separately and kept in Java order as p2, p3
			// and p4; a zero handle becomes null and is passed on as is.
			global::Android.OS.ParcelUuid p2 = global::Java.Lang.Object.GetObject<global::Android.OS.ParcelUuid> (native_p2, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.ParcelUuid p3 = global::Java.Lang.Object.GetObject<global::Android.OS.ParcelUuid> (native_p3, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.ParcelUuid p4 = global::Java.Lang.Object.GetObject<global::Android.OS.ParcelUuid> (native_p4, JniHandleOwnership.DoNotTransfer);
			// Whatever bool the override returns becomes the value the Java caller receives.
			bool __ret = __this.BleEnableNotification (p0, p1, p2, p3, p4);
			return __ret;
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID cache for bleEnableNotification: device, boolean, three ParcelUuid values,
		/// boolean result.
		/// </summary>
		static IntPtr id_bleEnableNotification_Landroid_bluetooth_BluetoothDevice_ZLandroid_os_ParcelUuid_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='bleEnableNotification' and count(parameter)=5 and parameter[1][@type='android.bluetooth.BluetoothDevice'] and parameter[2][@type='boolean'] and parameter[3][@type='android.os.ParcelUuid'] and parameter[4][@type='android.os.ParcelUuid'] and parameter[5][@type='android.os.ParcelUuid']]"
		[Register ("bleEnableNotification", "(Landroid/bluetooth/BluetoothDevice;ZLandroid/os/ParcelUuid;Landroid/os/ParcelUuid;Landroid/os/ParcelUuid;)Z", "GetBleEnableNotification_Landroid_bluetooth_BluetoothDevice_ZLandroid_os_ParcelUuid_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_Handler")]
		public virtual unsafe bool BleEnableNotification (global::Android.Bluetooth.BluetoothDevice p0, bool p1, global::Android.OS.ParcelUuid p2, global::Android.OS.ParcelUuid p3, global::Android.OS.ParcelUuid p4)
		{
			if (id_bleEnableNotification_Landroid_bluetooth_BluetoothDevice_ZLandroid_os_ParcelUuid_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_ == IntPtr.Zero)
				id_bleEnableNotification_Landroid_bluetooth_BluetoothDevice_ZLandroid_os_ParcelUuid_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_ = JNIEnv.GetMethodID (class_ref, "bleEnableNotification", "(Landroid/bluetooth/BluetoothDevice;ZLandroid/os/ParcelUuid;Landroid/os/ParcelUuid;Landroid/os/ParcelUuid;)Z");
			// Five JValue slots, filled in the exact order of the Java parameters: device, flag,
			// then the three UUID wrappers.
			JValue* __args = stackalloc JValue [5];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			__args [3] = new JValue (p3);
			__args [4] = new JValue (p4);
			bool __ret;
			// Boolean method: the result from whichever call path runs is returned without further
			// checks.
			if (((object) this).GetType () == ThresholdType)
				__ret = JNIEnv.CallBooleanMethod  (Handle, id_bleEnableNotification_Landroid_bluetooth_BluetoothDevice_ZLandroid_os_ParcelUuid_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_, __args);
			else
				__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "bleEnableNotification", "(Landroid/bluetooth/BluetoothDevice;ZLandroid/os/ParcelUuid;Landroid/os/ParcelUuid;Landroid/os/ParcelUuid;)Z"), __args);
			return __ret;
		}

		/// <summary>
		/// Callback cache for bleReadRSSI, a Func returning bool.
		/// </summary>
		static Delegate cb_bleReadRSSI_Landroid_bluetooth_BluetoothDevice_;
#pragma warning disable 169
		/// <summary>
		/// Handler named by BleReadRSSI's Register attribute; the Func takes one device handle and
		/// yields the bool result.
		/// </summary>
		static Delegate GetBleReadRSSI_Landroid_bluetooth_BluetoothDevice_Handler ()
		{
			if (cb_bleReadRSSI_Landroid_bluetooth_BluetoothDevice_ == null)
				cb_bleReadRSSI_Landroid_bluetooth_BluetoothDevice_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_BleReadRSSI_Landroid_bluetooth_BluetoothDevice_);
			return cb_bleReadRSSI_Landroid_bluetooth_BluetoothDevice_;
		}

		/// <summary>
		/// Forwards a Java bleReadRSSI call to the managed override and returns its bool to Java.
		/// </summary>
		static bool n_BleReadRSSI_Landroid_bluetooth_BluetoothDevice_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.BleReadRSSI (p0);
			return __ret;
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID cache for bleReadRSSI(BluetoothDevice)Z.
		/// </summary>
		static IntPtr id_bleReadRSSI_Landroid_bluetooth_BluetoothDevice_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='bleReadRSSI' and count(parameter)=1 and parameter[1][@type='android.bluetooth.BluetoothDevice']]"
		[Register ("bleReadRSSI", "(Landroid/bluetooth/BluetoothDevice;)Z", "GetBleReadRSSI_Landroid_bluetooth_BluetoothDevice_Handler")]
		public virtual unsafe bool BleReadRSSI (global::Android.Bluetooth.BluetoothDevice p0)
		{
			if (id_bleReadRSSI_Landroid_bluetooth_BluetoothDevice_ == IntPtr.Zero)
				id_bleReadRSSI_Landroid_bluetooth_BluetoothDevice_ = JNIEnv.GetMethodID (class_ref, "bleReadRSSI", "(Landroid/bluetooth/BluetoothDevice;)Z");
			// One slot for the device; the bool result comes from the Java method itself.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			bool __ret;
			// CallBooleanMethod for the exact type, CallNonvirtualBooleanMethod for managed
			// subclasses, the latter resolving its ID by name each time.
			if (((object) this).GetType () == ThresholdType)
				__ret = JNIEnv.CallBooleanMethod  (Handle, id_bleReadRSSI_Landroid_bluetooth_BluetoothDevice_, __args);
			else
				__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "bleReadRSSI", "(Landroid/bluetooth/BluetoothDevice;)Z"), __args);
			return __ret;
		}

		/// <summary>
		/// Callback cache for bleReadRequest.
		/// </summary>
		static Delegate cb_bleReadRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_;
#pragma warning disable 169
		/// <summary>
		/// Func with three object handles and a bool result, matching
		/// bleReadRequest(BluetoothDevice, ParcelUuid, ParcelUuid).
		/// </summary>
		static Delegate GetBleReadRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_Handler ()
		{
			if (cb_bleReadRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_ == null)
				cb_bleReadRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_BleReadRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_);
			return cb_bleReadRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_;
		}

		/// <summary>
		/// Wraps the device and both UUID handles, keeping the Java order p0, p1, p2, then returns
		/// the override's result.
		/// </summary>
		static bool n_BleReadRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.ParcelUuid p1 = global::Java.Lang.Object.GetObject<global::Android.OS.ParcelUuid> (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.ParcelUuid p2 = global::Java.Lang.Object.GetObject<global::Android.OS.ParcelUuid> (native_p2, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.BleReadRequest (p0, p1, p2);
			return __ret;
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID cache for bleReadRequest; the two ParcelUuid parameters are separate in the
		/// signature, so their order matters.
		/// </summary>
		static IntPtr id_bleReadRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='bleReadRequest' and count(parameter)=3 and parameter[1][@type='android.bluetooth.BluetoothDevice'] and parameter[2][@type='android.os.ParcelUuid'] and parameter[3][@type='android.os.ParcelUuid']]"
		[Register ("bleReadRequest", "(Landroid/bluetooth/BluetoothDevice;Landroid/os/ParcelUuid;Landroid/os/ParcelUuid;)Z", "GetBleReadRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_Handler")]
		public virtual unsafe bool BleReadRequest (global::Android.Bluetooth.BluetoothDevice p0, global::Android.OS.ParcelUuid p1, global::Android.OS.ParcelUuid p2)
		{
			if (id_bleReadRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_ == IntPtr.Zero)
				id_bleReadRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_ = JNIEnv.GetMethodID (class_ref, "bleReadRequest", "(Landroid/bluetooth/BluetoothDevice;Landroid/os/ParcelUuid;Landroid/os/ParcelUuid;)Z");
			// Three slots in Java order: device, first ParcelUuid, second ParcelUuid.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			bool __ret;
			// Same virtual or non-virtual choice as the other instance methods, keyed on the
			// runtime type.
			if (((object) this).GetType () == ThresholdType)
				__ret = JNIEnv.CallBooleanMethod  (Handle, id_bleReadRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_, __args);
			else
				__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "bleReadRequest", "(Landroid/bluetooth/BluetoothDevice;Landroid/os/ParcelUuid;Landroid/os/ParcelUuid;)Z"), __args);
			return __ret;
		}

		/// <summary>
		/// Callback cache for the byte-array bleWriteRequest overload.
		/// </summary>
		static Delegate cb_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayB;
#pragma warning disable 169
		/// <summary>
		/// Handler named by the Register attribute of BleWriteRequest(device, uuid, uuid, byte[]);
		/// the array arrives as a plain handle in the Func type.
		/// </summary>
		static Delegate GetBleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayBHandler ()
		{
			if (cb_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayB == null)
				cb_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayB = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_BleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayB);
			return cb_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayB;
		}

		/// <summary>
		/// Java calls this with a byte[] handle; GetArray builds a managed array holding the Java
		/// array's elements, and the override works on that managed array.
		/// </summary>
		static bool n_BleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3)
		{
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.ParcelUuid p1 = global::Java.Lang.Object.GetObject<global::Android.OS.ParcelUuid> (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.ParcelUuid p2 = global::Java.Lang.Object.GetObject<global::Android.OS.ParcelUuid> (native_p2, JniHandleOwnership.DoNotTransfer);
			// A zero array handle gives a null managed array, and the copy-back below is then
			// skipped.
			byte[] p3 = (byte[]) JNIEnv.GetArray (native_p3, JniHandleOwnership.DoNotTransfer, typeof (byte));
			// The override receives the managed copy, so any bytes it changes are not yet visible
			// to Java until the copy-back.
			bool __ret = __this.BleWriteRequest (p0, p1, p2, p3);
			// After the override returns, its changes are written back into the Java array, so the
			// Java caller sees the bytes as the override left them; if the override sets p3[0] to
			// 1, the Java array's first element is 1 once this returns.
			if (p3 != null)
				JNIEnv.CopyArray (p3, native_p3);
			return __ret;
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID cache for bleWriteRequest with [B, the JNI code for a Java byte array, as its
		/// fourth parameter.
		/// </summary>
		static IntPtr id_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayB;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='bleWriteRequest' and count(parameter)=4 and parameter[1][@type='android.bluetooth.BluetoothDevice'] and parameter[2][@type='android.os.ParcelUuid'] and parameter[3][@type='android.os.ParcelUuid'] and parameter[4][@type='byte[]']]"
		[Register ("bleWriteRequest", "(Landroid/bluetooth/BluetoothDevice;Landroid/os/ParcelUuid;Landroid/os/ParcelUuid;[B)Z", "GetBleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayBHandler")]
		public virtual unsafe bool BleWriteRequest (global::Android.Bluetooth.BluetoothDevice p0, global::Android.OS.ParcelUuid p1, global::Android.OS.ParcelUuid p2, byte[] p3)
		{
			if (id_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayB == IntPtr.Zero)
				id_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayB = JNIEnv.GetMethodID (class_ref, "bleWriteRequest", "(Landroid/bluetooth/BluetoothDevice;Landroid/os/ParcelUuid;Landroid/os/ParcelUuid;[B)Z");
			// NewArray creates a Java byte array filled from the managed bytes; the Java method
			// receives this array, not the managed one.
			IntPtr native_p3 = JNIEnv.NewArray (p3);
			// try/finally ensures the copy-back and release happen even if the Java method throws.
			try {
				JValue* __args = stackalloc JValue [4];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (p2);
				// The array slot takes the handle from NewArray rather than p3, because JNI needs
				// a Java array reference.
				__args [3] = new JValue (native_p3);
				bool __ret;
				if (((object) this).GetType () == ThresholdType)
					__ret = JNIEnv.CallBooleanMethod  (Handle, id_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayB, __args);
				else
					__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "bleWriteRequest", "(Landroid/bluetooth/BluetoothDevice;Landroid/os/ParcelUuid;Landroid/os/ParcelUuid;[B)Z"), __args);
				// The result is fixed before the finally block runs, so the copy-back happens
				// after the Java call but before the caller sees the result.
				return __ret;
			} finally {
				// Only when a managed array was passed: the Java array's contents, possibly
				// changed by the Java method, are copied into p3 and the local reference is
				// deleted; with p3 null the block is skipped.
				if (p3 != null) {
					JNIEnv.CopyArray (native_p3, p3);
					// Releases the local reference now rather than when the current JNI frame
					// ends.
					JNIEnv.DeleteLocalRef (native_p3);
				}
			}
		}

		/// <summary>
		/// Callback cache for bleWriteRequest with a byte array and an int.
		/// </summary>
		static Delegate cb_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayBI;
#pragma warning disable 169
		static Delegate GetBleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayBIHandler ()
		{
			if (cb_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayBI == null)
				cb_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayBI = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, int, bool>) n_BleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayBI);
			return cb_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayBI;
		}

		/// <summary>
		/// Same handling as the other byte-array callback, with the int passed straight through to
		/// the override as p4.
		/// </summary>
		static bool n_BleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayBI (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3, int p4)
		{
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.ParcelUuid p1 = global::Java.Lang.Object.GetObject<global::Android.OS.ParcelUuid> (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.ParcelUuid p2 = global::Java.Lang.Object.GetObject<global::Android.OS.ParcelUuid> (native_p2, JniHandleOwnership.DoNotTransfer);
			// The Java array is read into a managed copy before the override runs; a zero handle
			// yields null.
			byte[] p3 = (byte[]) JNIEnv.GetArray (native_p3, JniHandleOwnership.DoNotTransfer, typeof (byte));
			bool __ret = __this.BleWriteRequest (p0, p1, p2, p3, p4);
			// Changes the override makes to the bytes are copied back into the Java array, so the
			// Java caller sees them.
			if (p3 != null)
				JNIEnv.CopyArray (p3, native_p3);
			return __ret;
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID cache for the signature ending [BI: a byte array followed by an int.
		/// </summary>
		static IntPtr id_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayBI;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='bleWriteRequest' and count(parameter)=5 and parameter[1][@type='android.bluetooth.BluetoothDevice'] and parameter[2][@type='android.os.ParcelUuid'] and parameter[3][@type='android.os.ParcelUuid'] and parameter[4][@type='byte[]'] and parameter[5][@type='int']]"
		[Register ("bleWriteRequest", "(Landroid/bluetooth/BluetoothDevice;Landroid/os/ParcelUuid;Landroid/os/ParcelUuid;[BI)Z", "GetBleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayBIHandler")]
		public virtual unsafe bool BleWriteRequest (global::Android.Bluetooth.BluetoothDevice p0, global::Android.OS.ParcelUuid p1, global::Android.OS.ParcelUuid p2, byte[] p3, int p4)
		{
			if (id_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayBI == IntPtr.Zero)
				id_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayBI = JNIEnv.GetMethodID (class_ref, "bleWriteRequest", "(Landroid/bluetooth/BluetoothDevice;Landroid/os/ParcelUuid;Landroid/os/ParcelUuid;[BI)Z");
			// Same array handling as the four-argument overload: a new Java array filled from p3,
			// copied back and released in finally.
			IntPtr native_p3 = JNIEnv.NewArray (p3);
			try {
				JValue* __args = stackalloc JValue [5];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (p2);
				// The array handle goes fourth and the int fifth, as in the signature [BI.
				__args [3] = new JValue (native_p3);
				__args [4] = new JValue (p4);
				bool __ret;
				// Exact type takes the virtual path; managed subclasses run this class's Java
				// implementation directly.
				if (((object) this).GetType () == ThresholdType)
					__ret = JNIEnv.CallBooleanMethod  (Handle, id_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_arrayBI, __args);
				else
					__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "bleWriteRequest", "(Landroid/bluetooth/BluetoothDevice;Landroid/os/ParcelUuid;Landroid/os/ParcelUuid;[BI)Z"), __args);
				return __ret;
			} finally {
				// Java-side changes to the array reach p3 before the local reference is deleted;
				// with p3 null nothing is copied or deleted.
				if (p3 != null) {
					JNIEnv.CopyArray (native_p3, p3);
					JNIEnv.DeleteLocalRef (native_p3);
				}
			}
		}

		/// <summary>
		/// Callback cache for the string bleWriteRequest overload.
		/// </summary>
		static Delegate cb_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_Ljava_lang_String_;
#pragma warning disable 169
		/// <summary>
		/// Handler named by the Register attribute of BleWriteRequest(device, uuid, uuid, string);
		/// the string arrives as a handle.
		/// </summary>
		static Delegate GetBleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_Ljava_lang_String_Handler ()
		{
			if (cb_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_Ljava_lang_String_ == null)
				cb_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_BleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_Ljava_lang_String_);
			return cb_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_Ljava_lang_String_;
		}

		/// <summary>
		/// Java strings are immutable, so unlike the byte-array callbacks this one reads the text
		/// once and copies nothing back.
		/// </summary>
		static bool n_BleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3)
		{
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.ParcelUuid p1 = global::Java.Lang.Object.GetObject<global::Android.OS.ParcelUuid> (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.ParcelUuid p2 = global::Java.Lang.Object.GetObject<global::Android.OS.ParcelUuid> (native_p2, JniHandleOwnership.DoNotTransfer);
			// GetString makes a managed string from the Java string handle; a zero handle gives
			// null.
			string p3 = JNIEnv.GetString (native_p3, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.BleWriteRequest (p0, p1, p2, p3);
			return __ret;
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID cache for the overload whose fourth parameter is Ljava/lang/String;, which JNI
		/// tells apart from the [B overload by signature alone.
		/// </summary>
		static IntPtr id_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='bleWriteRequest' and count(parameter)=4 and parameter[1][@type='android.bluetooth.BluetoothDevice'] and parameter[2][@type='android.os.ParcelUuid'] and parameter[3][@type='android.os.ParcelUuid'] and parameter[4][@type='java.lang.String']]"
		[Register ("bleWriteRequest", "(Landroid/bluetooth/BluetoothDevice;Landroid/os/ParcelUuid;Landroid/os/ParcelUuid;Ljava/lang/String;)Z", "GetBleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_Ljava_lang_String_Handler")]
		public virtual unsafe bool BleWriteRequest (global::Android.Bluetooth.BluetoothDevice p0, global::Android.OS.ParcelUuid p1, global::Android.OS.ParcelUuid p2, string p3)
		{
			if (id_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_Ljava_lang_String_ == IntPtr.Zero)
				id_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "bleWriteRequest", "(Landroid/bluetooth/BluetoothDevice;Landroid/os/ParcelUuid;Landroid/os/ParcelUuid;Ljava/lang/String;)Z");
			// NewString creates a Java string local reference from p3 for the duration of the
			// call.
			IntPtr native_p3 = JNIEnv.NewString (p3);
			try {
				JValue* __args = stackalloc JValue [4];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (p2);
				// The slot holds the Java string handle, not the managed string.
				__args [3] = new JValue (native_p3);
				bool __ret;
				if (((object) this).GetType () == ThresholdType)
					__ret = JNIEnv.CallBooleanMethod  (Handle, id_bleWriteRequest_Landroid_bluetooth_BluetoothDevice_Landroid_os_ParcelUuid_Landroid_os_ParcelUuid_Ljava_lang_String_, __args);
				else
					__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "bleWriteRequest", "(Landroid/bluetooth/BluetoothDevice;Landroid/os/ParcelUuid;Landroid/os/ParcelUuid;Ljava/lang/String;)Z"), __args);
				return __ret;
			} finally {
				// Unlike the array overloads, the reference is released with no null check and
				// nothing is copied back, since the Java method cannot change a string.
				JNIEnv.DeleteLocalRef (native_p3);
			}
		}

		/// <summary>
		/// Callback cache for bleforceDisconnect, kept apart from the bleDisconnect caches because
		/// it is a separate Java method.
		/// </summary>
		static Delegate cb_bleforceDisconnect_Landroid_bluetooth_BluetoothDevice_;
#pragma warning disable 169
		/// <summary>
		/// Handler named by BleforceDisconnect's Register attribute; its Action takes one device
		/// handle.
		/// </summary>
		static Delegate GetBleforceDisconnect_Landroid_bluetooth_BluetoothDevice_Handler ()
		{
			if (cb_bleforceDisconnect_Landroid_bluetooth_BluetoothDevice_ == null)
				cb_bleforceDisconnect_Landroid_bluetooth_BluetoothDevice_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_BleforceDisconnect_Landroid_bluetooth_BluetoothDevice_);
			return cb_bleforceDisconnect_Landroid_bluetooth_BluetoothDevice_;
		}

		/// <summary>
		/// Wraps the device handle and forwards to the virtual BleforceDisconnect, so a managed
		/// override runs.
		/// </summary>
		static void n_BleforceDisconnect_Landroid_bluetooth_BluetoothDevice_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.BleforceDisconnect (p0);
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID cache for bleforceDisconnect(BluetoothDevice)V.
		/// </summary>
		static IntPtr id_bleforceDisconnect_Landroid_bluetooth_BluetoothDevice_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='bleforceDisconnect' and count(parameter)=1 and parameter[1][@type='android.bluetooth.BluetoothDevice']]"
		[Register ("bleforceDisconnect", "(Landroid/bluetooth/BluetoothDevice;)V", "GetBleforceDisconnect_Landroid_bluetooth_BluetoothDevice_Handler")]
		public virtual unsafe void BleforceDisconnect (global::Android.Bluetooth.BluetoothDevice p0)
		{
			if (id_bleforceDisconnect_Landroid_bluetooth_BluetoothDevice_ == IntPtr.Zero)
				id_bleforceDisconnect_Landroid_bluetooth_BluetoothDevice_ = JNIEnv.GetMethodID (class_ref, "bleforceDisconnect", "(Landroid/bluetooth/BluetoothDevice;)V");
			// One device argument and a void result; the call path is chosen the same way as in
			// BleDisconnect.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_bleforceDisconnect_Landroid_bluetooth_BluetoothDevice_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "bleforceDisconnect", "(Landroid/bluetooth/BluetoothDevice;)V"), __args);
		}

		/// <summary>
		/// Callback cache for close.
		/// </summary>
		static Delegate cb_close;
#pragma warning disable 169
		/// <summary>
		/// Action with only the JNIEnv pointer and the Java this, since close takes no arguments.
		/// </summary>
		static Delegate GetCloseHandler ()
		{
			if (cb_close == null)
				cb_close = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Close);
			return cb_close;
		}

		/// <summary>
		/// Looks up the managed peer and calls Close on it in one expression; if a subclass
		/// overrides Close, that override runs.
		/// </summary>
		static void n_Close (IntPtr jnienv, IntPtr native__this)
		{
			global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).Close ();
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID cache for close()V.
		/// </summary>
		static IntPtr id_close;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='close' and count(parameter)=0]"
		[Register ("close", "()V", "GetCloseHandler")]
		public virtual void Close ()
		{
			// Close fulfils ICloseable; it needs no argument block, so both JNI calls take only
			// the handle and the method ID.
			if (id_close == IntPtr.Zero)
				id_close = JNIEnv.GetMethodID (class_ref, "close", "()V");
			// Exact type calls close virtually; a managed subclass calls this class's Java close
			// directly.
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_close);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "close", "()V"));
		}

		/// <summary>
		/// Callback cache for configureConnectionParameters.
		/// </summary>
		static Delegate cb_configureConnectionParameters_Landroid_bluetooth_BluetoothDevice_I;
#pragma warning disable 169
		/// <summary>
		/// Func with a device handle, an int and a bool result.
		/// </summary>
		static Delegate GetConfigureConnectionParameters_Landroid_bluetooth_BluetoothDevice_IHandler ()
		{
			if (cb_configureConnectionParameters_Landroid_bluetooth_BluetoothDevice_I == null)
				cb_configureConnectionParameters_Landroid_bluetooth_BluetoothDevice_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, bool>) n_ConfigureConnectionParameters_Landroid_bluetooth_BluetoothDevice_I);
			return cb_configureConnectionParameters_Landroid_bluetooth_BluetoothDevice_I;
		}

		/// <summary>
		/// Forwards the device and the int to the override and returns its bool to Java.
		/// </summary>
		static bool n_ConfigureConnectionParameters_Landroid_bluetooth_BluetoothDevice_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.ConfigureConnectionParameters (p0, p1);
			return __ret;
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID cache for configureConnectionParameters with signature (BluetoothDevice,
		/// int)Z.
		/// </summary>
		static IntPtr id_configureConnectionParameters_Landroid_bluetooth_BluetoothDevice_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='configureConnectionParameters' and count(parameter)=2 and parameter[1][@type='android.bluetooth.BluetoothDevice'] and parameter[2][@type='int']]"
		[Register ("configureConnectionParameters", "(Landroid/bluetooth/BluetoothDevice;I)Z", "GetConfigureConnectionParameters_Landroid_bluetooth_BluetoothDevice_IHandler")]
		public virtual unsafe bool ConfigureConnectionParameters (global::Android.Bluetooth.BluetoothDevice p0, int p1)
		{
			if (id_configureConnectionParameters_Landroid_bluetooth_BluetoothDevice_I == IntPtr.Zero)
				id_configureConnectionParameters_Landroid_bluetooth_BluetoothDevice_I = JNIEnv.GetMethodID (class_ref, "configureConnectionParameters", "(Landroid/bluetooth/BluetoothDevice;I)Z");
			// Device first, int second, as the signature lists them; the int passes through
			// without any range check in this wrapper.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			bool __ret;
			// The bool comes back from whichever call path the runtime type selects.
			if (((object) this).GetType () == ThresholdType)
				__ret = JNIEnv.CallBooleanMethod  (Handle, id_configureConnectionParameters_Landroid_bluetooth_BluetoothDevice_I, __args);
			else
				__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "configureConnectionParameters", "(Landroid/bluetooth/BluetoothDevice;I)Z"), __args);
			return __ret;
		}

		/// <summary>
		/// Callback cache for configureMTU.
		/// </summary>
		static Delegate cb_configureMTU_Landroid_bluetooth_BluetoothDevice_I;
#pragma warning disable 169
		/// <summary>
		/// Handler named by ConfigureMTU's Register attribute; the Func shape is the same as for
		/// configureConnectionParameters.
		/// </summary>
		static Delegate GetConfigureMTU_Landroid_bluetooth_BluetoothDevice_IHandler ()
		{
			if (cb_configureMTU_Landroid_bluetooth_BluetoothDevice_I == null)
				cb_configureMTU_Landroid_bluetooth_BluetoothDevice_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, bool>) n_ConfigureMTU_Landroid_bluetooth_BluetoothDevice_I);
			return cb_configureMTU_Landroid_bluetooth_BluetoothDevice_I;
		}

		/// <summary>
		/// Wraps the device, passes the int unchanged and returns the override's bool to Java.
		/// </summary>
		static bool n_ConfigureMTU_Landroid_bluetooth_BluetoothDevice_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.ConfigureMTU (p0, p1);
			return __ret;
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID cache for configureMTU(BluetoothDevice, int)Z.
		/// </summary>
		static IntPtr id_configureMTU_Landroid_bluetooth_BluetoothDevice_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='configureMTU' and count(parameter)=2 and parameter[1][@type='android.bluetooth.BluetoothDevice'] and parameter[2][@type='int']]"
		[Register ("configureMTU", "(Landroid/bluetooth/BluetoothDevice;I)Z", "GetConfigureMTU_Landroid_bluetooth_BluetoothDevice_IHandler")]
		public virtual unsafe bool ConfigureMTU (global::Android.Bluetooth.BluetoothDevice p0, int p1)
		{
			if (id_configureMTU_Landroid_bluetooth_BluetoothDevice_I == IntPtr.Zero)
				id_configureMTU_Landroid_bluetooth_BluetoothDevice_I = JNIEnv.GetMethodID (class_ref, "configureMTU", "(Landroid/bluetooth/BluetoothDevice;I)Z");
			// The int is not checked here; a zero or negative value reaches the Java method as
			// given.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			bool __ret;
			// Virtual call for the exact type, non-virtual call into this class's Java method for
			// managed subclasses.
			if (((object) this).GetType () == ThresholdType)
				__ret = JNIEnv.CallBooleanMethod  (Handle, id_configureMTU_Landroid_bluetooth_BluetoothDevice_I, __args);
			else
				__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "configureMTU", "(Landroid/bluetooth/BluetoothDevice;I)Z"), __args);
			return __ret;
		}

		/// <summary>
		/// Callback cache for ensureBtSupported.
		/// </summary>
		static Delegate cb_ensureBtSupported;
#pragma warning disable 169
		/// <summary>
		/// Handler with the bare JNIEnv and this Action, since the Java method takes no arguments.
		/// </summary>
		static Delegate GetEnsureBtSupportedHandler ()
		{
			if (cb_ensureBtSupported == null)
				cb_ensureBtSupported = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_EnsureBtSupported);
			return cb_ensureBtSupported;
		}

		/// <summary>
		/// Calls EnsureBtSupported on the managed peer in one expression, so a subclass override
		/// runs.
		/// </summary>
		static void n_EnsureBtSupported (IntPtr jnienv, IntPtr native__this)
		{
			global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).EnsureBtSupported ();
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID cache for ensureBtSupported()V.
		/// </summary>
		static IntPtr id_ensureBtSupported;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='ensureBtSupported' and count(parameter)=0]"
		[Register ("ensureBtSupported", "()V", "GetEnsureBtSupportedHandler")]
		public virtual void EnsureBtSupported ()
		{
			// No arguments and no result: the caller sees either a normal return or an exception
			// from the Java side.
			if (id_ensureBtSupported == IntPtr.Zero)
				id_ensureBtSupported = JNIEnv.GetMethodID (class_ref, "ensureBtSupported", "()V");
			// Exact type dispatches virtually; managed subclasses run this class's Java
			// implementation directly.
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_ensureBtSupported);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "ensureBtSupported", "()V"));
		}

		/// <summary>
		/// Callback cache for getConnectionState.
		/// </summary>
		static Delegate cb_getConnectionState_Landroid_bluetooth_BluetoothDevice_;
#pragma warning disable 169
		/// <summary>
		/// Func with one device handle and an int result.
		/// </summary>
		static Delegate GetGetConnectionState_Landroid_bluetooth_BluetoothDevice_Handler ()
		{
			if (cb_getConnectionState_Landroid_bluetooth_BluetoothDevice_ == null)
				cb_getConnectionState_Landroid_bluetooth_BluetoothDevice_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int>) n_GetConnectionState_Landroid_bluetooth_BluetoothDevice_);
			return cb_getConnectionState_Landroid_bluetooth_BluetoothDevice_;
		}

		/// <summary>
		/// Wraps the device, calls the override and returns its int to Java unchanged.
		/// </summary>
		static int n_GetConnectionState_Landroid_bluetooth_BluetoothDevice_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.GetConnectionState (p0);
			return __ret;
		}
#pragma warning restore 169

		static IntPtr id_getConnectionState_Landroid_bluetooth_BluetoothDevice_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='getConnectionState' and count(parameter)=1 and parameter[1][@type='android.bluetooth.BluetoothDevice']]"
		[Register ("getConnectionState", "(Landroid/bluetooth/BluetoothDevice;)I", "GetGetConnectionState_Landroid_bluetooth_BluetoothDevice_Handler")]
		public virtual unsafe int GetConnectionState (global::Android.Bluetooth.BluetoothDevice p0)
		{
			if (id_getConnectionState_Landroid_bluetooth_BluetoothDevice_ == IntPtr.Zero)
				id_getConnectionState_Landroid_bluetooth_BluetoothDevice_ = JNIEnv.GetMethodID (class_ref, "getConnectionState", "(Landroid/bluetooth/BluetoothDevice;)I");
			// One slot for the device handle.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			int __ret;
			// CallIntMethod or CallNonvirtualIntMethod by runtime type; the int is returned as is,
			// and this wrapper gives it no meaning of its own.
			if (((object) this).GetType () == ThresholdType)
				__ret = JNIEnv.CallIntMethod  (Handle, id_getConnectionState_Landroid_bluetooth_BluetoothDevice_, __args);
			else
				__ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getConnectionState", "(Landroid/bluetooth/BluetoothDevice;)I"), __args);
			return __ret;
		}

		/// <summary>
		/// Static method, so there is no connector: the Register attribute's third argument is
		/// empty and no handler or n_ pair exists for getInstance.
		/// </summary>
		static IntPtr id_getInstance_Landroid_content_Context_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='getInstance' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("getInstance", "(Landroid/content/Context;)Lcom/honeywell/mobile/android/ble/HONBleManager;", "")]
		public static unsafe HONBleManager GetInstance (global::Android.Content.Context p0)
		{
			// GetStaticMethodID rather than GetMethodID, because getInstance is static; there is
			// no this and no virtual or non-virtual choice.
			if (id_getInstance_Landroid_content_Context_ == IntPtr.Zero)
				id_getInstance_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getInstance", "(Landroid/content/Context;)Lcom/honeywell/mobile/android/ble/HONBleManager;");
			// The Context is passed as its Java handle in a one-slot block.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// TransferLocalRef hands the returned local reference to the wrapper, which takes over
			// releasing it; a null result from Java becomes null here.
			return global::Java.Lang.Object.GetObject<HONBleManager> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getInstance_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Callback cache for isDeviceConnected.
		/// </summary>
		static Delegate cb_isDeviceConnected_Landroid_bluetooth_BluetoothDevice_;
#pragma warning disable 169
		/// <summary>
		/// Handler named by IsDeviceConnected's Register attribute; Func with one device handle and
		/// a bool result.
		/// </summary>
		static Delegate GetIsDeviceConnected_Landroid_bluetooth_BluetoothDevice_Handler ()
		{
			if (cb_isDeviceConnected_Landroid_bluetooth_BluetoothDevice_ == null)
				cb_isDeviceConnected_Landroid_bluetooth_BluetoothDevice_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_IsDeviceConnected_Landroid_bluetooth_BluetoothDevice_);
			return cb_isDeviceConnected_Landroid_bluetooth_BluetoothDevice_;
		}

		/// <summary>
		/// Wraps the device handle, calls the virtual IsDeviceConnected and returns its bool to
		/// Java.
		/// </summary>
		static bool n_IsDeviceConnected_Landroid_bluetooth_BluetoothDevice_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.IsDeviceConnected (p0);
			return __ret;
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID cache for isDeviceConnected(BluetoothDevice)Z.
		/// </summary>
		static IntPtr id_isDeviceConnected_Landroid_bluetooth_BluetoothDevice_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='isDeviceConnected' and count(parameter)=1 and parameter[1][@type='android.bluetooth.BluetoothDevice']]"
		[Register ("isDeviceConnected", "(Landroid/bluetooth/BluetoothDevice;)Z", "GetIsDeviceConnected_Landroid_bluetooth_BluetoothDevice_Handler")]
		public virtual unsafe bool IsDeviceConnected (global::Android.Bluetooth.BluetoothDevice p0)
		{
			if (id_isDeviceConnected_Landroid_bluetooth_BluetoothDevice_ == IntPtr.Zero)
				id_isDeviceConnected_Landroid_bluetooth_BluetoothDevice_ = JNIEnv.GetMethodID (class_ref, "isDeviceConnected", "(Landroid/bluetooth/BluetoothDevice;)Z");
			// One slot, the device handle.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			bool __ret;
			// Exact type calls virtually; managed subclasses call this class's Java method
			// non-virtually, looking up its ID each time.
			if (((object) this).GetType () == ThresholdType)
				__ret = JNIEnv.CallBooleanMethod  (Handle, id_isDeviceConnected_Landroid_bluetooth_BluetoothDevice_, __args);
			else
				__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isDeviceConnected", "(Landroid/bluetooth/BluetoothDevice;)Z"), __args);
			return __ret;
		}

		/// <summary>
		/// Callback cache for registerProfileListener.
		/// </summary>
		static Delegate cb_registerProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_;
#pragma warning disable 169
		/// <summary>
		/// Handler named by RegisterProfileListener's Register attribute; the listener arrives as
		/// one object handle.
		/// </summary>
		static Delegate GetRegisterProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_Handler ()
		{
			if (cb_registerProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_ == null)
				cb_registerProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RegisterProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_);
			return cb_registerProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_;
		}

		/// <summary>
		/// Wraps the listener handle as CysaBex and forwards it to the virtual
		/// RegisterProfileListener.
		/// </summary>
		static void n_RegisterProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Honeywell.Mobile.Android.Ble.Listener.CysaBex p0 = global::Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.Listener.CysaBex> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RegisterProfileListener (p0);
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID cache for registerProfileListener, whose parameter type is the CysaBex
		/// listener class.
		/// </summary>
		static IntPtr id_registerProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='registerProfileListener' and count(parameter)=1 and parameter[1][@type='com.honeywell.mobile.android.ble.listener.CysaBex']]"
		[Register ("registerProfileListener", "(Lcom/honeywell/mobile/android/ble/listener/CysaBex;)V", "GetRegisterProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_Handler")]
		public virtual unsafe void RegisterProfileListener (global::Com.Honeywell.Mobile.Android.Ble.Listener.CysaBex p0)
		{
			if (id_registerProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_ == IntPtr.Zero)
				id_registerProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_ = JNIEnv.GetMethodID (class_ref, "registerProfileListener", "(Lcom/honeywell/mobile/android/ble/listener/CysaBex;)V");
			// The listener is passed as the Java handle of its managed wrapper.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Same virtual or non-virtual choice as every other instance method here.
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_registerProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "registerProfileListener", "(Lcom/honeywell/mobile/android/ble/listener/CysaBex;)V"), __args);
		}

		/// <summary>
		/// Callback cache for setOperatingMode.
		/// </summary>
		static Delegate cb_setOperatingMode_Lcom_honeywell_mobile_android_ble_HONBleManager_MODE_;
#pragma warning disable 169
		/// <summary>
		/// Handler named by SetOperatingMode's Register attribute; the MODE value travels as an
		/// object handle.
		/// </summary>
		static Delegate GetSetOperatingMode_Lcom_honeywell_mobile_android_ble_HONBleManager_MODE_Handler ()
		{
			if (cb_setOperatingMode_Lcom_honeywell_mobile_android_ble_HONBleManager_MODE_ == null)
				cb_setOperatingMode_Lcom_honeywell_mobile_android_ble_HONBleManager_MODE_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOperatingMode_Lcom_honeywell_mobile_android_ble_HONBleManager_MODE_);
			return cb_setOperatingMode_Lcom_honeywell_mobile_android_ble_HONBleManager_MODE_;
		}

		/// <summary>
		/// The MODE argument arrives as a handle to a Java enum constant and is wrapped as the
		/// nested MODE type before the override runs.
		/// </summary>
		static void n_SetOperatingMode_Lcom_honeywell_mobile_android_ble_HONBleManager_MODE_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Honeywell.Mobile.Android.Ble.HONBleManager.MODE p0 = global::Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.HONBleManager.MODE> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOperatingMode (p0);
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID cache for setOperatingMode; the signature uses $ for the nested Java class,
		/// the JNI form of a nested type name.
		/// </summary>
		static IntPtr id_setOperatingMode_Lcom_honeywell_mobile_android_ble_HONBleManager_MODE_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='setOperatingMode' and count(parameter)=1 and parameter[1][@type='com.honeywell.mobile.android.ble.HONBleManager.MODE']]"
		[Register ("setOperatingMode", "(Lcom/honeywell/mobile/android/ble/HONBleManager$MODE;)V", "GetSetOperatingMode_Lcom_honeywell_mobile_android_ble_HONBleManager_MODE_Handler")]
		public virtual unsafe void SetOperatingMode (global::Com.Honeywell.Mobile.Android.Ble.HONBleManager.MODE p0)
		{
			if (id_setOperatingMode_Lcom_honeywell_mobile_android_ble_HONBleManager_MODE_ == IntPtr.Zero)
				id_setOperatingMode_Lcom_honeywell_mobile_android_ble_HONBleManager_MODE_ = JNIEnv.GetMethodID (class_ref, "setOperatingMode", "(Lcom/honeywell/mobile/android/ble/HONBleManager$MODE;)V");
			// Pass a value from MODE.Centeral, MODE.Observer or MODE.Values(); MODE's constructor
			// is internal, so code outside this assembly cannot create new values.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Exact type dispatches virtually; managed subclasses run this class's Java
			// setOperatingMode directly.
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setOperatingMode_Lcom_honeywell_mobile_android_ble_HONBleManager_MODE_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setOperatingMode", "(Lcom/honeywell/mobile/android/ble/HONBleManager$MODE;)V"), __args);
		}

		/// <summary>
		/// Callback cache for the one-argument startBleScan overload.
		/// </summary>
		static Delegate cb_startBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_;
#pragma warning disable 169
		/// <summary>
		/// Handler named by StartBleScan(listener)'s Register attribute.
		/// </summary>
		static Delegate GetStartBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_Handler ()
		{
			if (cb_startBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ == null)
				cb_startBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_StartBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_);
			return cb_startBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_;
		}

		/// <summary>
		/// Wraps the scan listener handle and forwards it to the virtual StartBleScan.
		/// </summary>
		static void n_StartBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener p0 = global::Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.StartBleScan (p0);
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID cache for startBleScan(HONScanListener)V, the overload with no filters.
		/// </summary>
		static IntPtr id_startBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='startBleScan' and count(parameter)=1 and parameter[1][@type='com.honeywell.mobile.android.ble.listener.HONScanListener']]"
		[Register ("startBleScan", "(Lcom/honeywell/mobile/android/ble/listener/HONScanListener;)V", "GetStartBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_Handler")]
		public virtual unsafe void StartBleScan (global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener p0)
		{
			if (id_startBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ == IntPtr.Zero)
				id_startBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ = JNIEnv.GetMethodID (class_ref, "startBleScan", "(Lcom/honeywell/mobile/android/ble/listener/HONScanListener;)V");
			// One slot, the listener's Java handle.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Virtual call for the exact type; non-virtual call into this class's Java method for
			// managed subclasses.
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_startBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "startBleScan", "(Lcom/honeywell/mobile/android/ble/listener/HONScanListener;)V"), __args);
		}

		/// <summary>
		/// Callback cache for startBleScan with a filter list and a listener.
		/// </summary>
		static Delegate cb_startBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_;
#pragma warning disable 169
		/// <summary>
		/// Action with two object handles, one for the Java list and one for the listener.
		/// </summary>
		static Delegate GetStartBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_Handler ()
		{
			if (cb_startBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ == null)
				cb_startBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_StartBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_);
			return cb_startBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_;
		}

		/// <summary>
		/// Java passes a java.util.List handle; it is wrapped as an IList of HONScanFilter before
		/// the override is called.
		/// </summary>
		static void n_StartBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// FromJniHandle wraps the Java list as an IList without taking ownership of the
			// handle, which stays with the Java caller.
			global::System.Collections.Generic.IList<global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONScanFilter> p0 = global::Android.Runtime.JavaList<global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONScanFilter>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener p1 = global::Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.StartBleScan (p0, p1);
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID cache; the signature names only java.util.List because JNI signatures carry no
		/// generic element type.
		/// </summary>
		static IntPtr id_startBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='startBleScan' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;com.honeywell.mobile.android.ble.scanner.HONScanFilter&gt;'] and parameter[2][@type='com.honeywell.mobile.android.ble.listener.HONScanListener']]"
		[Register ("startBleScan", "(Ljava/util/List;Lcom/honeywell/mobile/android/ble/listener/HONScanListener;)V", "GetStartBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_Handler")]
		public virtual unsafe void StartBleScan (global::System.Collections.Generic.IList<global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONScanFilter> p0, global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener p1)
		{
			if (id_startBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ == IntPtr.Zero)
				id_startBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ = JNIEnv.GetMethodID (class_ref, "startBleScan", "(Ljava/util/List;Lcom/honeywell/mobile/android/ble/listener/HONScanListener;)V");
			// ToLocalJniHandle turns the managed list into a Java list local reference, which is
			// what the Java method receives.
			IntPtr native_p0 = JavaList<global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONScanFilter>.ToLocalJniHandle (p0);
			// try/finally so the list reference is freed whether or not the Java call throws.
			try {
				JValue* __args = stackalloc JValue [2];
				// The list slot holds the converted handle, not the managed list.
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_startBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "startBleScan", "(Ljava/util/List;Lcom/honeywell/mobile/android/ble/listener/HONScanListener;)V"), __args);
			} finally {
				// Releases the list reference after the call; the listener needs no release, since
				// it is passed as its wrapper's existing handle.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Callback cache for startBleScan with filters, settings and a listener.
		/// </summary>
		static Delegate cb_startBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_scanner_HONScanSettings_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_;
#pragma warning disable 169
		/// <summary>
		/// Action with three object handles in Java order: list, settings, listener.
		/// </summary>
		static Delegate GetStartBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_scanner_HONScanSettings_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_Handler ()
		{
			if (cb_startBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_scanner_HONScanSettings_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ == null)
				cb_startBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_scanner_HONScanSettings_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_StartBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_scanner_HONScanSettings_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_);
			return cb_startBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_scanner_HONScanSettings_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_;
		}

		/// <summary>
		/// Converts the list, settings and listener handles in Java parameter order and forwards
		/// them to the three-argument override.
		/// </summary>
		static void n_StartBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_scanner_HONScanSettings_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The filter list is wrapped without taking ownership of its handle.
			global::System.Collections.Generic.IList<global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONScanFilter> p0 = global::Android.Runtime.JavaList<global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONScanFilter>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONScanSettings p1 = global::Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONScanSettings> (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener p2 = global::Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener> (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.StartBleScan (p0, p1, p2);
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID cache for the three-argument startBleScan overload.
		/// </summary>
		static IntPtr id_startBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_scanner_HONScanSettings_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='startBleScan' and count(parameter)=3 and parameter[1][@type='java.util.List&lt;com.honeywell.mobile.android.ble.scanner.HONScanFilter&gt;'] and parameter[2][@type='com.honeywell.mobile.android.ble.scanner.HONScanSettings'] and parameter[3][@type='com.honeywell.mobile.android.ble.listener.HONScanListener']]"
		[Register ("startBleScan", "(Ljava/util/List;Lcom/honeywell/mobile/android/ble/scanner/HONScanSettings;Lcom/honeywell/mobile/android/ble/listener/HONScanListener;)V", "GetStartBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_scanner_HONScanSettings_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_Handler")]
		public virtual unsafe void StartBleScan (global::System.Collections.Generic.IList<global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONScanFilter> p0, global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONScanSettings p1, global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener p2)
		{
			if (id_startBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_scanner_HONScanSettings_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ == IntPtr.Zero)
				id_startBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_scanner_HONScanSettings_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ = JNIEnv.GetMethodID (class_ref, "startBleScan", "(Ljava/util/List;Lcom/honeywell/mobile/android/ble/scanner/HONScanSettings;Lcom/honeywell/mobile/android/ble/listener/HONScanListener;)V");
			// Same list conversion as the two-argument overload, producing a local reference
			// released below.
			IntPtr native_p0 = JavaList<global::Com.Honeywell.Mobile.Android.Ble.Scanner.HONScanFilter>.ToLocalJniHandle (p0);
			try {
				// Three slots in Java order: list handle, settings, listener.
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (p2);
				// Exact type calls virtually; managed subclasses call this class's Java method
				// directly.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_startBleScan_Ljava_util_List_Lcom_honeywell_mobile_android_ble_scanner_HONScanSettings_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "startBleScan", "(Ljava/util/List;Lcom/honeywell/mobile/android/ble/scanner/HONScanSettings;Lcom/honeywell/mobile/android/ble/listener/HONScanListener;)V"), __args);
			} finally {
				// Frees the list reference on both success and exception paths.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Callback cache for stopBleScan.
		/// </summary>
		static Delegate cb_stopBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_;
#pragma warning disable 169
		/// <summary>
		/// Handler named by StopBleScan's Register attribute; one listener handle.
		/// </summary>
		static Delegate GetStopBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_Handler ()
		{
			if (cb_stopBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ == null)
				cb_stopBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_StopBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_);
			return cb_stopBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_;
		}

		/// <summary>
		/// Wraps the listener handle and forwards it to the virtual StopBleScan.
		/// </summary>
		static void n_StopBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener p0 = global::Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.StopBleScan (p0);
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID cache for stopBleScan(HONScanListener)V.
		/// </summary>
		static IntPtr id_stopBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='stopBleScan' and count(parameter)=1 and parameter[1][@type='com.honeywell.mobile.android.ble.listener.HONScanListener']]"
		[Register ("stopBleScan", "(Lcom/honeywell/mobile/android/ble/listener/HONScanListener;)V", "GetStopBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_Handler")]
		public virtual unsafe void StopBleScan (global::Com.Honeywell.Mobile.Android.Ble.Listener.HONScanListener p0)
		{
			if (id_stopBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ == IntPtr.Zero)
				id_stopBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_ = JNIEnv.GetMethodID (class_ref, "stopBleScan", "(Lcom/honeywell/mobile/android/ble/listener/HONScanListener;)V");
			// Single listener argument passed as its Java handle.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Same call-style choice as StartBleScan.
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_stopBleScan_Lcom_honeywell_mobile_android_ble_listener_HONScanListener_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "stopBleScan", "(Lcom/honeywell/mobile/android/ble/listener/HONScanListener;)V"), __args);
		}

		/// <summary>
		/// Callback cache for unregisterProfileListener.
		/// </summary>
		static Delegate cb_unregisterProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_;
#pragma warning disable 169
		/// <summary>
		/// Handler named by UnregisterProfileListener's Register attribute.
		/// </summary>
		static Delegate GetUnregisterProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_Handler ()
		{
			if (cb_unregisterProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_ == null)
				cb_unregisterProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_UnregisterProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_);
			return cb_unregisterProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_;
		}

		/// <summary>
		/// Wraps the listener handle as CysaBex and forwards it to the virtual
		/// UnregisterProfileListener.
		/// </summary>
		static void n_UnregisterProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			HONBleManager __this = global::Java.Lang.Object.GetObject<HONBleManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Honeywell.Mobile.Android.Ble.Listener.CysaBex p0 = global::Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.Listener.CysaBex> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.UnregisterProfileListener (p0);
		}
#pragma warning restore 169

		/// <summary>
		/// Method ID cache for unregisterProfileListener, taking the same CysaBex parameter type as
		/// registerProfileListener.
		/// </summary>
		static IntPtr id_unregisterProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager']/method[@name='unregisterProfileListener' and count(parameter)=1 and parameter[1][@type='com.honeywell.mobile.android.ble.listener.CysaBex']]"
		[Register ("unregisterProfileListener", "(Lcom/honeywell/mobile/android/ble/listener/CysaBex;)V", "GetUnregisterProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_Handler")]
		public virtual unsafe void UnregisterProfileListener (global::Com.Honeywell.Mobile.Android.Ble.Listener.CysaBex p0)
		{
			if (id_unregisterProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_ == IntPtr.Zero)
				id_unregisterProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_ = JNIEnv.GetMethodID (class_ref, "unregisterProfileListener", "(Lcom/honeywell/mobile/android/ble/listener/CysaBex;)V");
			// The listener is passed as its wrapper's Java handle.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Virtual call for the exact type; non-virtual call into this class's Java method for
			// managed subclasses.
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_unregisterProfileListener_Lcom_honeywell_mobile_android_ble_listener_CysaBex_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "unregisterProfileListener", "(Lcom/honeywell/mobile/android/ble/listener/CysaBex;)V"), __args);
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager.MODE']"
		[global::Android.Runtime.Register ("com/honeywell/mobile/android/ble/HONBleManager$MODE", DoNotGenerateAcw=true)]
		public sealed class MODE : global::Java.Lang.Enum {

			/// <summary>
			/// Field ID cache for the CENTERAL constant of the Java enum; zero until Centeral is
			/// first read.
			/// </summary>
			static IntPtr CENTERAL_jfieldId;

			// Metadata.xml XPath field reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager.MODE']/field[@name='CENTERAL']"
			[Register ("CENTERAL")]
			public static global::Com.Honeywell.Mobile.Android.Ble.HONBleManager.MODE Centeral {
				// Each read fetches the enum constant from Java and wraps the returned local
				// reference, which TransferLocalRef hands over to the wrapper.
				get {
					// The lookup uses the enum's own class as the field type, since Java enum
					// constants are static fields of their enum.
					if (CENTERAL_jfieldId == IntPtr.Zero)
						CENTERAL_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CENTERAL", "Lcom/honeywell/mobile/android/ble/HONBleManager$MODE;");
					return global::Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.HONBleManager.MODE> (JNIEnv.GetStaticObjectField (class_ref, CENTERAL_jfieldId), JniHandleOwnership.TransferLocalRef);
				}
			}
			/// <summary>
			/// Field ID cache for the OBSERVER constant; zero until Observer is first read.
			/// </summary>
			static IntPtr OBSERVER_jfieldId;

			// Metadata.xml XPath field reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager.MODE']/field[@name='OBSERVER']"
			[Register ("OBSERVER")]
			public static global::Com.Honeywell.Mobile.Android.Ble.HONBleManager.MODE Observer {
				// Same lookup as Centeral, against the OBSERVER field.
				get {
					if (OBSERVER_jfieldId == IntPtr.Zero)
						OBSERVER_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "OBSERVER", "Lcom/honeywell/mobile/android/ble/HONBleManager$MODE;");
					// The local reference returned by GetStaticObjectField is owned by the wrapper
					// from here on.
					return global::Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.HONBleManager.MODE> (JNIEnv.GetStaticObjectField (class_ref, OBSERVER_jfieldId), JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// MODE keeps its own class handle, separate from the outer class's, because it wraps a
			/// different Java class.
			/// </summary>
			internal static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					// The $ in the name selects the nested Java class; FindClass caches it in
					// java_class_handle on first use.
					return JNIEnv.FindClass ("com/honeywell/mobile/android/ble/HONBleManager$MODE", ref java_class_handle);
				}
			}

			/// <summary>
			/// Reports MODE's Java class to the base wrapper.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Reports MODE as the managed type; the class is sealed, so no managed subclass can
			/// differ from it.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (MODE); }
			}

			/// <summary>
			/// Internal, so MODE wrappers are built only inside this assembly from existing Java
			/// references; callers get values from the static properties, ValueOf or Values.
			/// </summary>
			internal MODE (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
			/// <summary>
			/// Method ID cache for the static valueOf(String).
			/// </summary>
			static IntPtr id_valueOf_Ljava_lang_String_;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager.MODE']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("valueOf", "(Ljava/lang/String;)Lcom/honeywell/mobile/android/ble/HONBleManager$MODE;", "")]
			public static unsafe global::Com.Honeywell.Mobile.Android.Ble.HONBleManager.MODE ValueOf (string p0)
			{
				// Static lookup against MODE's own class_ref, not the outer class's.
				if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
					id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/honeywell/mobile/android/ble/HONBleManager$MODE;");
				// The name goes to Java as a new string local reference, released in finally
				// whether or not valueOf throws.
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_p0);
					// For a name with no matching constant Java's enum valueOf throws and the
					// exception reaches the caller; on success the returned reference is handed to
					// the wrapper.
					return global::Java.Lang.Object.GetObject<global::Com.Honeywell.Mobile.Android.Ble.HONBleManager.MODE> (JNIEnv.CallStaticObjectMethod  (class_ref, id_valueOf_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				} finally {
					// Frees the name string after the call on both paths.
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}

			/// <summary>
			/// Method ID cache for the static values().
			/// </summary>
			static IntPtr id_values;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager.MODE']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Lcom/honeywell/mobile/android/ble/HONBleManager$MODE;", "")]
			public static unsafe global::Com.Honeywell.Mobile.Android.Ble.HONBleManager.MODE[] Values ()
			{
				// Resolved once against MODE's class.
				if (id_values == IntPtr.Zero)
					id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/honeywell/mobile/android/ble/HONBleManager$MODE;");
				// GetArray turns the Java array into a managed MODE array and, through
				// TransferLocalRef, takes over the returned reference; the managed array is
				// separate from the enum, so changing its slots does not change the enum.
				return (global::Com.Honeywell.Mobile.Android.Ble.HONBleManager.MODE[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Honeywell.Mobile.Android.Ble.HONBleManager.MODE));
			}

		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.honeywell.mobile.android.ble']/class[@name='HONBleManager.RequestHandler']"
		[global::Android.Runtime.Register ("com/honeywell/mobile/android/ble/HONBleManager$RequestHandler", DoNotGenerateAcw=true)]
		public class RequestHandler : global::Android.OS.HandlerThread {
			/// <summary>
			/// Wraps a Java HandlerThread subclass nested in the manager; its only constructor is
			/// protected and adopts an existing Java reference, so only a subclass can call it
			/// directly.
			/// </summary>
			protected RequestHandler (IntPtr javaReference, JniHandleOwnership transfer)
				: base (javaReference, transfer)
			{
			}
		}

	}
}
