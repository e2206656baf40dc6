/*
 * Converts serial port settings between a three-byte payload and JSON. Byte 0 is the protocol
 * flag, byte 1 the baud rate, and byte 2 a bit field with monitor link in bit 0 and remote control
 * in bit 1. The byte constructor and GetBytes use the same layout from offset 0, so they
 * round-trip, and any nonzero byte reads as true.
 */
using DeviceCommunicator.Request;
using DeviceCommunicator.Utils;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace WelnoTec.Model
{
    public class SerialPortSettings : IPayloadBuilder
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }
        public bool bProtocol { get; set; }
        /// <summary>
        /// Newtonsoft writes and reads public fields as well as properties, so enumBaudRate and
        /// both flags appear in the JSON.
        /// </summary>
        public BaudRate enumBaudRate;

        public bool bMonitorLink;
        public bool bRemoteCntl;
        public SerialPortSettings(byte[] dataByte)
        {
            int i = 0;
            this.bProtocol = Convert.ToBoolean(dataByte[i++]);
            this.enumBaudRate = (BaudRate)Convert.ToInt32(dataByte[i++]);
            this.GetSerialPort(dataByte[i++]);
        }

        private void GetSerialPort(byte data)
        {
            BitArray bitArray = new BitArray(new byte[] { data });
            this.bMonitorLink = Convert.ToBoolean(bitArray.Get(0));
            this.bRemoteCntl = Convert.ToBoolean(bitArray.Get(1));
        }

        public byte[] GetBytes()
        {
            byte[] bytes = new byte[100];
            int j = 0;
            bytes[j++] = Convert.ToByte(this.bProtocol);
            // Convert.ToByte throws OverflowException for a baud rate value above 255.
            bytes[j++] = Convert.ToByte(this.enumBaudRate);
            bytes[j++] = this.GetSerialPort();

            // Trims the 100-byte working buffer to the 3 bytes written.
            Array.Resize<byte>(ref bytes, j);

            return bytes;
        }

        /// <summary>
        /// Packs the flags into one byte: monitor link alone gives 1, remote control alone gives 2
        /// and both give 3; bits 2 to 7 are always zero.
        /// </summary>
        private byte GetSerialPort()
        {
            BitArray bitArray = new BitArray(8);
            bitArray.Set(0, this.bMonitorLink);
            bitArray.Set(1, this.bRemoteCntl);
            bitArray.Set(2, false);
            bitArray.Set(3, false);
            bitArray.Set(4, false);
            bitArray.Set(5, false);
            bitArray.Set(6, false);
            bitArray.Set(7, false);

            byte by = 0;
            for (int i = 0; i != 8; ++i)
            {
                if (bitArray[i])
                    by |= (byte)(1 << i);
            }
            return by;
        }

        //Newtonsoft Json converter methods
        public SerialPortSettings (string jsonString)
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

        /// <summary>
        /// Returns null, so this model provides no dictionary payload.
        /// </summary>
        public Dictionary<string, object> getPayload()
        {
            return null;
        }
    }


}
