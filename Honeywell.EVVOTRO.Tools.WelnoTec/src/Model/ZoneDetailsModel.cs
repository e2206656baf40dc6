/*
 * Holds a zone's number and description plus in-memory lists of its devices and patterns, and
 * parses a panel's zone text message. The byte constructor skips a four-byte header and reads the
 * zone number. It then takes the description up to two bytes before the first 253 byte. GetBytes
 * writes only the number and the raw UTF-8 text, with no header, length byte or end marker.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SQLite;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class ZoneDetailsModel : BaseDetailsModel
    {
        #region Default Constructor For Json
        public ZoneDetailsModel()
        {
        }
        #endregion

        #region Zone Details Model with Entity Model
        public ZoneDetailsModel(EntityModel model)
            : base(model)
        {
        }
        #endregion

        #region Properties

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
        /// [Ignore] members live only in memory and are not stored in SQLite.
        /// </summary>
        [Ignore]
        public PatternMode patternMode { get; set; }

        [Ignore]
        public bool IsPatternModeEnabled { get; set; }

        [Ignore]
        public List<DeviceDetailModel> ListOfDevices { get; set; }

        [Ignore]
        public List<PanelDetailsModel> ListOfPatterns { get; set; }
        #endregion

        #region Constructor
        public ZoneDetailsModel(byte[] dataByte)
        {
            int i = 0 + 4;
            ZoneNumber = Convert.ToInt32(dataByte[i++]);
            // With the first 253 at offset 12, the length is 12 - 2 - 5 = 5, covering offsets 5 to
            // 9. With no 253, IndexOf returns -1 and the description is empty. 253 never occurs in
            // valid UTF-8 text.
            int DefLength = Array.IndexOf(dataByte, (byte)253) - 2 - i;
            if (DefLength > 0)
                ZoneDescription = Encoding.UTF8.GetString(dataByte, i, DefLength);
            else
                ZoneDescription = string.Empty;
        }

        public byte[] GetBytes()
        {
            int i = 0;
            byte[] data = new byte[100];

            data[i++] = Convert.ToByte(ZoneNumber);

            // A null description throws ArgumentNullException, and more than 99 UTF-8 bytes
            // overflow the 100-byte buffer, so CopyTo throws.
            byte[] dataDescription = Encoding.UTF8.GetBytes(ZoneDescription);
            dataDescription.CopyTo(data, i);
            i += dataDescription.Length;

            Array.Resize(ref data, i);
            return data;
        }

        #endregion

    }
}
