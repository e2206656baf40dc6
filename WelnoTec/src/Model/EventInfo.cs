/*
 * Holds one event's part, logic, panel, loop, device and sub-address values as an SQLite row. It
 * also renders them for the IPayloadBuilder interface as a compact byte payload or a JSON string.
 * The JSON constructor fills properties from text and GetJsonString writes them back, while the
 * two interface methods forward to GetBytes and GetJsonString.
 */
using DataAccess;
using WelnoTec.Resource;
using WelnoTec.Utils;
using System;
using System.Resources;
using DeviceCommunicator.Utils;
using Newtonsoft.Json;
using DeviceCommunicator.Request;


namespace WelnoTec.Model
{
    public class EventInfo : IPayloadBuilder
    {
        [SQLite.AutoIncrement]
        [SQLite.PrimaryKey]
        public int Id { get; set; }
     
        [SQLite.Indexed]
        public int nPartNo { get; set; }

        public string strLogic { get; set; }

        [SQLite.Indexed]
        public int nPanelNo { get; set; }

        [SQLite.Indexed]
        public int nLoopNo { get; set; }

        [SQLite.Indexed]
        public int nDeviceNo { get; set; }

        [SQLite.Indexed]
        public int nSubAddress { get; set; }

        public EventInfo(byte[] data)
        {
        }
       
        //Populate payload which needs to be stored in Local database (Binary format) to minimize size
        public byte[] GetBytes()
        {
            // The 100-byte buffer is scratch space: i counts the bytes written and Array.Resize
            // trims the rest, so the result is six bytes, one per field in declaration order.
            byte[] data = new byte[100];
            int i = 0;
            // Convert.ToByte throws OverflowException for any value outside 0 to 255, so each
            // numeric field must fit in one byte.
            data[i++] = Convert.ToByte(nPartNo);
            // strLogic is parsed as decimal text, so it must hold a number from 0 to 255; a null
            // string gives 0.
            data[i++] = Convert.ToByte(strLogic);
            data[i++] = Convert.ToByte(nPanelNo);
            data[i++] = Convert.ToByte(nLoopNo);
            data[i++] = Convert.ToByte(nDeviceNo);
            data[i++] = Convert.ToByte(nSubAddress);
            Array.Resize(ref data, i);
            
            return data;
        }


        public EventInfo(string jsonString)
        {
            // PopulateObject sets only the properties present in the JSON, and the rest keep their
            // defaults.
            JsonConvert.PopulateObject(jsonString, this);
        }

        /// <summary>
        /// Get the JSON String of the EventInfo Model.
        /// </summary>
        /// <returns></returns>
        public string GetJsonString()
        {
            string strRequest = string.Empty;
            strRequest = JsonConvert.SerializeObject(this);
            return strRequest;
        }

        //Interface methods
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
