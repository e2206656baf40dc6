/*
 * Holds the same output point fields and option bits as OutPointDetails and converts them between
 * a panel byte message, JSON and SQLite row fields, without the IPayloadBuilder interface. Its
 * byte constructor starts reading four bytes further in and decodes the strings inline, while
 * GetBytes writes the header from offset 0 in the same layout OutPointDetails produces.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using System;
using SQLite;
using System.Collections;
using Newtonsoft.Json;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class OutputPointDetails
    {

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Action to be performed on Output Point
        /// </summary>
        [Indexed]
        public OutputPointAction enuOutputPointAction { get; set; }

        /// <summary>
        /// Entity Address
        /// </summary>
        [Indexed]
        public int nSubAddress { get; set; }

        /// <summary>
        /// Zone Number
        /// </summary>
        [Indexed]
        public int nZoneNo { get; set; }

        /// <summary>
        /// OutputPattern Number
        /// </summary>
        [Indexed]
        public int nOutputPatternNo { get; set; }


        /// <summary>
        /// Isolation Group
        /// </summary>
        [Indexed]
        public IsolationGroup enuIsolatedGrp { get; set; }

        public bool bSounder { get; set; }

        public bool bCanPulse { get; set; }

        public bool bEvacuate { get; set; }

        public bool bSilence { get; set; }

        public bool bMonitored { get; set; }



        /// <summary>
        /// Isolation Group Text
        /// </summary>
        public string strIsoGroup { get; set; }

        /// <summary>
        /// Zone Reference Number
        /// </summary>
        public string strZoneRefNo { get; set; }

        public OutputPointDetails(byte[] byteData)
        {
            // Starting at 4 and skipping one more puts the action at index 5, sub-address 6, zone
            // 7, pattern 8, options 9, two skipped bytes at 10 and 11 and the first string's
            // length byte at 12.
            int i = 4;
            //Skip the start byte
            i++;
            //Get action to be performed
            enuOutputPointAction = (OutputPointAction)byteData[i++];

            //Get entity address
            nSubAddress = Convert.ToInt32(byteData[i++]);

            //Get zone number
            nZoneNo = Convert.ToInt32(byteData[i++]);

            //Get output pattern
            nOutputPatternNo = byteData[i++];

            //Get output point options
            GetOutputPointOptions(byteData[i++]);

            //Skip banknumber & Spare byte
            i++;
            i++;

            //Get isolation group text
            strIsoGroup = System.Text.Encoding.UTF8.GetString(byteData, i + 1, byteData[i]);
            // Each string is a length byte followed by that many UTF-8 bytes; stepping length + 1
            // lands on the next length byte, so 02 'Z' '1' at index 12 gives "Z1" and i becomes
            // 15.
            i += byteData[i] + 1;

            //Get zone reference number
            strZoneRefNo = System.Text.Encoding.UTF8.GetString(byteData, i + 1, byteData[i]);
            i += byteData[i] + 1;
        }

        private void GetOutputPointOptions(byte data)
        {
            // Bit 0 gives the isolation group as 0 or 1, bits 3 to 7 give the five flags, and bits
            // 1 and 2 are not read.
            BitArray bitArray = new BitArray(new byte[] { data });
            enuIsolatedGrp = (IsolationGroup)Convert.ToInt32(bitArray.Get(0));
            bSounder = bitArray.Get(3);
            bCanPulse = bitArray.Get(4);
            bEvacuate = bitArray.Get(5);
            bSilence = bitArray.Get(6);
            bMonitored = bitArray.Get(7);
        }

        public OutputPointDetails(string jsonString)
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

        public byte[] GetBytes()
        {
            // The 100-byte buffer is trimmed to the bytes written; here the strings follow eight
            // header bytes, not the twelve the byte constructor steps over.
            byte[] dataBytes = new byte[100];
            int index = 0;
            dataBytes[index++] = 0x00;
            dataBytes[index++] = Convert.ToByte(enuOutputPointAction);
            dataBytes[index++] = Convert.ToByte(nSubAddress);
            dataBytes[index++] = Convert.ToByte(nZoneNo);
            dataBytes[index++] = Convert.ToByte(nOutputPatternNo);
            dataBytes[index++] = GetIsolationGroup();
            dataBytes[index++] = 0x00;
            dataBytes[index++] = 0x00;
            Utilities.SetStringtobyte(ref dataBytes, ref index, strIsoGroup);
            Utilities.SetStringtobyte(ref dataBytes, ref index, strZoneRefNo);

            //Resize the array
            Array.Resize(ref dataBytes, index);
            return dataBytes;
        }

        private byte GetIsolationGroup()
        {
            BitArray bitArray = new BitArray(8);
            // Any non-zero isolation group sets bit 0, since Convert.ToBoolean treats a non-zero
            // enum value as true.
            bitArray.Set(0, Convert.ToBoolean(enuIsolatedGrp));
            bitArray.Set(1, false);
            bitArray.Set(2, false);
            bitArray.Set(3, bSounder);
            bitArray.Set(4, bCanPulse);
            bitArray.Set(5, bEvacuate);
            bitArray.Set(6, bSilence);
            bitArray.Set(7, bMonitored);
            byte value = 0;
            // Puts bit i at 1 << i, mirroring GetOutputPointOptions: bSounder and bSilence set
            // with group 0 give 0x48.
            for (int i = 0; i != 8; ++i)
            {
                if (bitArray[i])
                {
                    value |= (byte)(1 << i);
                }
            }
            return value;

        }
    }
}
