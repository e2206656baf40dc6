/*
 * Stores one zone's description as a SQLite row keyed by an auto-increment Id and indexed by zone
 * number. It converts that row to and from the panel's zone text message and JSON. Parsing and
 * GetBytes use the same layout as ZoneDetailsModel: a four-byte header, the zone number, then text
 * ending two bytes before the first 253 byte. GetBytes leaves out the header and the marker.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class ZoneText
    {
        #region PrimaryKey
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        #endregion
        #region Properties
        [Indexed]
        public int ZoneNumber { get; set; }

        public string ZoneDescription { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Parameterless constructor for code that creates instances without arguments, such as
        /// JSON or SQLite loading.
        /// </summary>
        public ZoneText() { }
        public ZoneText(byte[] dataByte)
        {
            int i = 0 + 4;
            ZoneNumber = Convert.ToInt32(dataByte[i++]);
            // Text at offsets 5 to 9 with the first 253 at offset 12 gives a length of 5; a buffer
            // with no 253 gives an empty description.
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

            // A null description throws ArgumentNullException, and text over 99 UTF-8 bytes makes
            // CopyTo throw.
            byte[] dataDescription = Encoding.UTF8.GetBytes(ZoneDescription);
            dataDescription.CopyTo(data, i);
            i += dataDescription.Length;

            Array.Resize(ref data, i);
            return data;
        }
        #endregion

        #region Constructor For Json
        public ZoneText(string jsonString)
        {
            JsonConvert.PopulateObject(jsonString, this);
        }

        public string GetJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public byte[] getBinaryPayload()
        {
            return GetBytes();
        }

        public string getJsonPayload()
        {
            return GetJsonString();
        }
        #endregion
    }
}
