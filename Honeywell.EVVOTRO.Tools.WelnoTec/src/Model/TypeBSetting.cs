/*
 * Holds one Type B on/off setting and expands it into a fixed 20-byte message in which every bit
 * repeats that setting. The JSON constructor and GetJsonString carry the flag and Id.
 * getBinaryPayload and getJsonPayload forward to GetBytes and GetJsonString.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Newtonsoft.Json;
using System;
using System.Collections;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class TypeBSetting
    {

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public bool bTypeB { get; set; }
        public TypeBSetting(byte[] dataByte)
        {
            return;
        }

        /// <summary>
        /// Always returns 20 bytes: all 255 when bTypeB is true, all 0 otherwise.
        /// </summary>
        public byte[] GetBytes()
        {
            int i = 0;
            int j = 0;
            byte[] data = new byte[100];

            while (i < 20)
            {
                data[i] = TypeBSettings(ref j);
                j += 8;
                i += 1;
            }

            Array.Resize(ref data, i);
            return data;
        }

        /// <summary>
        /// k - j runs from 0 to 7, so each of the eight bits is set to bTypeB, and the bits are
        /// then packed least significant first.
        /// </summary>
        private byte TypeBSettings(ref int j)
        {
            byte ret;
            var arr1 = new BitArray(8);
            int k;
            for (k = j; k < 8 + j; k++)
            {
                arr1.Set(k - j, false);
                if (bTypeB == true)
                {
                    arr1.Set(k - j, true);
                }
            }

            ret = 0;
            for (int i = 0; i != 8; i++)
            {
                if (arr1[i])
                    ret |= (byte)(1 << i);
            }

            return ret;
       }

    public TypeBSetting(string jsonString)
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
    }
}
