/*
 * Holds a device label, modification text and type string for updates.
 */
using DataAccess;
using System;

namespace WelnoTec.Model
{
    public class DeviceUpdateModel:BaseDataModel
    {
        public string DeviceLabel { get; set; }
        public string LastModified { get; set; }
        public string Type { get; set; }

    }
}
