/*
 * Data model adding a device label, last-modified text and type string to BaseDataModel, with no
 * behaviour of its own.
 */
using System;
using Honeywell.EVVOTRO.Tools.DataAccess;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class DeviceUpdateModel : BaseDataModel
    {
        public string DeviceLabel { get; set; }
        public string LastModified { get; set; }
        public string Type { get; set; }


        public DeviceUpdateModel()
        {

        }


    }
}
