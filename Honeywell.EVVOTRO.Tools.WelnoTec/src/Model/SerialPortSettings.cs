/*
 * Holds serial port settings and converts them to and from a three-byte message. The message holds
 * a protocol flag, the baud rate value, and a flag byte with monitor link in bit 0 and remote
 * control in bit 1. The byte constructor reads from offset 0 with no header. The IPayloadBuilder
 * methods hand the same bytes and JSON to request builders.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class SerialPortSettings : IPayloadBuilder
    {

        /// <summary>
        /// SQLite assigns Id on insert; the binary message does not carry it.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public bool bProtocol { get; set; }
        public BaudRate enumBaudRate { get; set; }
        public bool bMonitorLink { get; set; }
        public bool bRemoteCntl { get; set; }

        public SerialPortSettings(byte[] dataByte)
        {
            int i = 0;
            bProtocol = Convert.ToBoolean(dataByte[i++]);
            enumBaudRate = (BaudRate)Convert.ToInt32(dataByte[i++]);
            GetSerialPort(dataByte[i++]);
        }

        /// <summary>
        /// Bits 2 to 7 of the flag byte are ignored.
        /// </summary>
        private void GetSerialPort(byte data)
        {
            var arr = new BitArray(new[] { data });
            bMonitorLink = Convert.ToBoolean(arr.Get(0));
            bRemoteCntl = Convert.ToBoolean(arr.Get(1));
        }

        public byte[] GetBytes()
        {
            int i = 0;
            byte[] data = new byte[100];
            data[i++] = Convert.ToByte(bProtocol);
            // Convert.ToByte throws if the enum value lies outside 0 to 255.
            data[i++] = Convert.ToByte(enumBaudRate);
            data[i++] = GetSerialPort();

            Array.Resize(ref data, i);
            return data;
        }

       /// <summary>
       /// Both flags set gives 1 + 2 = 3; the other six bits are always 0.
       /// </summary>
       private byte GetSerialPort()
        {
            var arr = new BitArray(8);
            arr.Set(0, bMonitorLink);
            arr.Set(1, bRemoteCntl);
            arr.Set(2, false);
            arr.Set(3, false);
            arr.Set(4, false);
            arr.Set(5, false);
            arr.Set(6, false);
            arr.Set(7, false);

            byte ret = 0;
            for (int i = 0; i != 8; i++)
            {
                if (arr[i])
                    ret |= (byte)(1 << i);
            }

            return ret;
        }
        /// <summary>
        /// Populates properties from JSON, including Id when the JSON has it.
        /// </summary>
        public SerialPortSettings(string jsonString)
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

        public System.Collections.Generic.Dictionary<string, object> getPayload()
        {
            return null;
        }
    }
}
