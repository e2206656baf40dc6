/*
 * Builds a fixed 20-byte Type B payload in which every bit mirrors the single bTypeB flag, and
 * converts the model to and from JSON.
 */
using DeviceCommunicator.Request;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Text;

namespace WelnoTec.Model
{
    public class TypeBSetting 
    {
        [SQLite.AutoIncrement, SQLite.PrimaryKey]
        public int Id { get; set; }

        public bool bTypeB { get; set; }

        /// <summary>
        /// Ignores dataByte, so bTypeB stays false and Id stays 0.
        /// </summary>
        public TypeBSetting(byte[] dataByte)
        {
      
        }

        /// <summary>
        /// Produces one byte per pass for 20 passes, each 0xFF when bTypeB is true and 0x00 when it
        /// is false; the 100-byte buffer is then trimmed to 20.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] numArray = new byte[100];
            int length = 0;
            int num = 0;
            while (length < 20)
            {
                numArray[length] = this.TypeBSettings(ref num);
                num = num + 8;
                checked { ++length; }
            }

            Array.Resize<byte>(ref numArray, length);
            return numArray;
        }

        /// <summary>
        /// Only the starting value of j matters: positions j to j+7 are shifted back to bits 0 to
        /// 7, and j is never changed despite ref, so every call returns the same byte.
        /// </summary>
        private byte TypeBSettings(ref int j)
        {
            BitArray bitArray = new BitArray(8);
            int n = j;
            int m = checked(8 + j - 1);
            for (int index = n; index <= m; ++index)
            {
                bitArray.Set(index - n, false);
                if (this.bTypeB)
                    bitArray.Set(index - n, true);
            }
            byte num = 0;
            for (int index = 0; index != 8; ++index)
            {
                if (bitArray[index])
                    num |= (byte)(1 << index);
            }
            return num;
        }

        //Newtonsoft Json converter methods
        public TypeBSetting(string jsonString)
        {
            JsonConvert.PopulateObject(jsonString, this);
        }

        public string GetJsonString()
        {
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(this);
            return jsonString;
        }
        public byte[] getBinaryPayload()
        {
            return this.GetBytes();
        }

        public string getJsonPayload()
        {
            return this.GetJsonString();
        }

    }
}
