/*
 * Two comparers for sorting device detail models: the first orders by device address read as an
 * integer and then by loop ID, the second by loop ID and then by address.
 */
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System.Collections.Generic;

namespace HydraCrossPlatform.Utils
{
    class DeviceDetailsComaprer : IComparer<DeviceDetailModel>
    {
        public int Compare(DeviceDetailModel x, DeviceDetailModel y)
        {
            int x1, y1;
            // An address that does not parse as an integer, or is null, counts as 0, so such
            // devices sort together with address "0".
            int.TryParse(x.DeviceAddress, out x1);
            int.TryParse(y.DeviceAddress, out y1);
            if (x1 < y1)
                return -1;
            else if(x1 == y1)
            {
                if (x.LoopID < y.LoopID)
                    return -1;
                else if (x.LoopID == y.LoopID)
                    return 0;
                else
                    return 1;
            }
            else
                return 1;
        }
    }
    class DeviceDetailsComaprerBasedOnLoop : IComparer<DeviceDetailModel>
    {
        public int Compare(DeviceDetailModel x, DeviceDetailModel y)
        {
            int x1, y1;
            // The loop ID is compared through its text parsed back as an integer, so it also falls
            // back to 0 if that text does not parse.
            int.TryParse(x.LoopID.ToString(), out x1);
            int.TryParse(y.LoopID.ToString(), out y1);
            if (x1 < y1)
                return -1;
            else if (x1 == y1)
            {
                int.TryParse(x.DeviceAddress, out x1);
                int.TryParse(y.DeviceAddress, out y1);
                if (x1 < y1)
                    return -1;
                else if (x1 == y1)
                    return 0;
                else
                    return 1;
            }
            else
                return 1;
        }
    }
}
