/*
 * Wraps an existing Java scan settings object and has no members of its own beyond that
 * constructor.
 */
using System;
using Android.Runtime;

namespace Com.Honeywell.Mobile.Android.Ble.Scanner
{
	[global::Android.Runtime.Register ("com/honeywell/mobile/android/ble/scanner/HONScanSettings", DoNotGenerateAcw=true)]
	public class HONScanSettings : global::Java.Lang.Object {

		protected HONScanSettings (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
