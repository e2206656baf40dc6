/*
 * Orders device view models by numeric DeviceAddress, then by LoopNumber when the addresses tie.
 */
using System.Collections.Generic;
using HydraCrossPlatform.ViewModels.UIModels;

namespace HydraCrossPlatform.Utils
{
    class DeviceDetailsViewComaprer : IComparer<DeviceDetailsViewModel>
    {
        public int Compare(DeviceDetailsViewModel x, DeviceDetailsViewModel y)
        {
            var loop1 = default(int);
            var loop2 = default(int);
            // A DeviceAddress that does not parse as an int counts as 0, so "abc" sorts with "0"
            // and before "5"; the TryParse results are discarded.
            _ = int.TryParse(x.DeviceAddress, out loop1);
            _ = int.TryParse(y.DeviceAddress, out loop2);

            if (loop1 < loop2)
            {
                return -1;
            }
            else if (loop1 == loop2)
            {
                // Tie-break example: both addresses are "12" and the loops are 2 and 1, so the
                // result is 1.
                if (x.LoopNumber < y.LoopNumber)
                    return -1;
                else if (x.LoopNumber == y.LoopNumber)
                    return 0;
                else
                    return 1;
            }
            else
            {
                return 1;
            }
        }
    }
}
