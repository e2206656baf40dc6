using DeviceCommunicator.Utils;
using System;
using System.Collections;
using System.Text;

namespace WelnoTec.Model
{
    /// <summary>
    /// Plain device record parsed from the same reply layout as DeviceDetailModel, with the address
    /// held as an int.
    /// </summary>
    public class DeviceDetails
    {
        /// <summary>
        /// Gets or sets Base type of the device
        /// </summary>
        public BaseType Type;

        /// <summary>
        /// Gets or sets Device Family
        /// </summary>
        public DeviceFamily Family;

        /// <summary>
        /// Gets or sets Raw Type
        /// </summary>
        public int RawType;

        /// <summary>
        /// Gets or sets PC recognition specifier
        /// </summary>
        public int PCSpecifier;

        /// <summary>
        /// Gets or sets to check is added sounder
        /// </summary>
        public bool IsRemoteLEDSounder;

        /// <summary>
        /// Gets or sets the value of number of input point attached
        /// </summary>
        public int NumberOfInputPoints;

        /// <summary>
        /// Gets or sets the value of number of output point attached
        /// </summary>
        public int NumberOfOutputPoints;

        #region Public Properties

        /// <summary>
        /// Gets or sets Loop Number
        /// </summary>
        public int LoopNumber { get; set; }

        /// <summary>
        /// Gets or sets Device Address
        /// </summary>
        public int Address { get; set; }

        /// <summary>
        /// Gets or sets Sub Address of the device
        /// </summary>
        public int SubAddress { get; set; }

        /// <summary>
        /// Gets or sets location text of the device
        /// </summary>
        public string LocationText { get; set; }

        #endregion

        /// <summary>
        /// Initializes new instance of DeviceDetails
        /// </summary>
        public DeviceDetails()
        {
        }

        /// <summary>
        /// Update data
        /// </summary>
        /// <param name="isDeviceDetails"></param>
        /// <param name="data"></param>
        public DeviceDetails(bool isDeviceDetails, byte[] data)
        {
            Update(isDeviceDetails, data);
        }

        #region Request and Response Methods

        /// <summary>
        /// Update Device details
        /// </summary>
        /// <param name="isDeviceDetails"></param>
        /// <param name="data"></param>
        public void Update(bool isDeviceDetails, byte[] data)
        {
            int index = 4;
            BitArray bitAddress = new BitArray(8);
            if (!isDeviceDetails)
            {
                LoopNumber = data[index++];
                Address = data[index++];
                // Text ends two bytes before the first 253 byte. Here there is no catch, so a
                // missing marker makes GetString throw.
                int position = Array.IndexOf(data, (byte)253);
                int locationLength = position - 2 - index;
                LocationText = Encoding.UTF8.GetString(data, index, locationLength);
            }
            else
            {
                LoopNumber = data[index++];
                Address = data[index++];
                int extracted = Utilities.extract(data[index], 0, 5);
                Type = (BaseType)extracted;
                extracted = Utilities.extract(data[index++], 5, 7);
                Family = (DeviceFamily)extracted;
                RawType = data[index++];
                PCSpecifier = Utilities.extract(data[index], 0, 6);
                extracted = Utilities.extract(data[index++], 6, 7);
                IsRemoteLEDSounder = (extracted > 0) ? true : false;
                NumberOfInputPoints = data[index++];
                NumberOfOutputPoints = data[index++];
            }
        }

        /// <summary>
        /// Collect the byte data for request
        /// </summary>
        /// <param name="isDeviceDetailsRequest"></param>
        /// <returns></returns>
        public byte[] GetBytes(bool isDeviceDetailsRequest = false)
        {
            byte[] byteData = new byte[100];
            int index = 0;
            byteData[index++] = Convert.ToByte(LoopNumber);
            byteData[index++] = Convert.ToByte(Address);

            short devInputOutput = 0;
            short devtype = 0;
            // Unlike DeviceDetailModel, Type is written for both request kinds.
            devInputOutput = Utilities.Insert(devInputOutput, isDeviceDetailsRequest, 7, 8);
            devInputOutput = Utilities.Insert(devInputOutput, Type, 0, 6);
            byteData[index++] = Convert.ToByte(devInputOutput);
            if (isDeviceDetailsRequest)
            {
                devtype = Utilities.Insert(devtype, Family, 0, 2);
                // Family fills bits 0-1 and PCSpecifier fills bits 2-7 of the same byte.
                byteData[index++] = (byte)Utilities.Insert(devtype, PCSpecifier, 2, 8);
                devtype = 0;
                devtype = Utilities.Insert(devtype, NumberOfInputPoints, 0, 3);
                devtype = Utilities.Insert(devtype, NumberOfOutputPoints, 3);

                byteData[index++] = Convert.ToByte(devtype);
            }
            else
            {
                // A null LocationText throws, and text of 98 bytes or more overflows the 100-byte
                // buffer.
                byte[] deviceLocation = LocationText.GetBytes();
                Array.Copy(deviceLocation, 0, byteData, index, deviceLocation.Length);
                index += deviceLocation.Length;
            }

            Array.Resize(ref byteData, index);

            return byteData;
        }
        #endregion
    }
}
