/*
 * Reports app version, OS, device name, free external storage and battery level from Android
 * system APIs.
 */
using System;
using HydraCrossPlatform.DependencyServices;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Content;

namespace HydraCrossPlatform.Droid.DependencyServices
{
    public class DeviceInfoService : IDeviceInfoService
	{
        public string GetAppVersion()
		{
            Context context = Application.Context;
			// A flags value of 0 requests the basic package info, which is enough to read
			// VersionName.
			return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
		}

		public string GetOSVersion()
		{
			return Build.VERSION.Release;
		}

		public string GetOS()
		{
			return "Android";
		}

		public string GetDevice()
		{
			// Manufacturer and device code are joined with no separator.
			return Build.Manufacturer + Build.Device;
        }

        public int GetFreeSpace()
        {
            StatFs path = new StatFs(Android.OS.Environment.ExternalStorageDirectory.Path);
            long freeSpace = 0;

            // The Long block accessors only exist from API 18, so older devices use the int-based
            // ones.
            if((int)Android.OS.Build.VERSION.SdkInt >= 18)
                freeSpace = path.BlockSizeLong * path.AvailableBlocksLong;
            else
                freeSpace = path.BlockSize * path.AvailableBlocks;

            // The result is in mebibytes, rounded up; for example, 5,000,000 free bytes /
            // 1,048,576 = 4.77, which gives 5.
            return (int)Math.Ceiling(freeSpace / 1048576f);
        }

        public int GetBattetyChargePercent()
        {
            try
            {
                using (var filter = new IntentFilter(Intent.ActionBatteryChanged))
                using (var battery = Application.Context.RegisterReceiver(null, filter))
                {
                    int level = battery.GetIntExtra(BatteryManager.ExtraLevel, -1);
                    int scale = battery.GetIntExtra(BatteryManager.ExtraScale, -1);

                    // Level is scaled to a percentage and rounded down; for example, level 37 with
                    // scale 50 gives 74.
                    return (int)Math.Floor(level * 100D / scale);
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
