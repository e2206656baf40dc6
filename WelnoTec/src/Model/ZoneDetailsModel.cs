/*
 * Represents a zone. It is built either from an EntityModel through base-class reflection or from
 * a panel frame, and it encodes back to a payload of zone number plus text.
 */
using DataAccess;
using DeviceCommunicator.Request;
using DeviceCommunicator.Utils;
using WelnoTec.Utils;
using System;
using System.Collections.Generic;
using System.Text;

namespace WelnoTec.Model
{
    public class ZoneDetailsModel : BaseDetailsModel
    {
        public ZoneDetailsModel()
        {

        }
        public ZoneDetailsModel(EntityModel model) : base(model)
        { }

        public int ZoneNumber { get; set; }

        public string ZoneDescription { get; set; }

        public int PanelID { get; set; }

        public DateTime CreatedTimeStamp { get; set; }

        public DateTime LastModifiedTimeStamp { get; set; }

        public bool ISDeleted { get; set; }

        public bool ISMigrated { get; set; }
        
        public int ISGrouped { get; set; }

        public int AppVersion { get; set; }

        /// <summary>
        /// Properties marked SQLite.Ignore are also left out of GetEntityModel, so they are lost in
        /// export and import.
        /// </summary>
        [SQLite.Ignore]
        public PatternMode patternMode { get; set; }

        [SQLite.Ignore]
        public bool IsPatternModeEnabled { get; set; }
       
        [SQLite.Ignore]
        public List<DeviceDetailModel> ListOfDevices { get; set; }

        [SQLite.Ignore]
        public List<PanelDetailsModel> ListOfPatterns { get; set; }


        public ZoneDetailsModel(byte[] dataByte)
        {
            int index = 4;
            ZoneNumber = Convert.ToInt32(dataByte[index++]);
            // The description ends two bytes before the first 253: with 253 at offset 12, the text
            // spans offsets 5 to 9 (length 5). If 253 is absent, IndexOf gives -1, the length goes
            // negative and the description is empty.
            int indexFrameEnd = Array.IndexOf<byte>(dataByte, 253);
            int iZoneDesLength = indexFrameEnd - 2 - index;
            if (iZoneDesLength > 0)
                ZoneDescription = Encoding.UTF8.GetString(dataByte, index, iZoneDesLength);
            else
                ZoneDescription = String.Empty;
        }

        /// <summary>
        /// A zone number above 255 throws OverflowException, a null description throws, and text
        /// longer than 99 bytes does not fit the buffer, so CopyTo throws.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] bytes = new byte[100];
            int j = 0;
            bytes[j++] = Convert.ToByte(ZoneNumber);
            byte[] strDesc = Encoding.UTF8.GetBytes(ZoneDescription);
            strDesc.CopyTo(bytes, j);
            j += strDesc.Length;

            Array.Resize<byte>(ref bytes, j);
            return bytes;
        }
    }
}
