using System;
using Android.Runtime;

namespace Com.Honeywell.Mobile.Android.Ble.Listener
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.honeywell.mobile.android.ble.listener']/class[@name='CysaBex']"
	[Register ("com/honeywell/mobile/android/ble/listener/CysaBex", DoNotGenerateAcw=true)]
	internal class CysaBexInvoker : CysaBex {

		/// <summary>
		/// Used when Java hands over a CysaBex instance that has no managed peer yet; the abstract
		/// base cannot be constructed directly.
		/// </summary>
		public CysaBexInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>
		/// Returning this type makes base wrapper calls use virtual dispatch, so the real Java
		/// implementation runs.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (CysaBexInvoker); }
		}
	}
}
