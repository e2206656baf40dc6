/*
 * Parses and builds device packets in two forms, selected by a boolean. The description form has
 * loop, address and location text. The detail form has base type, family, raw type, PC specifier,
 * remote LED sounder flag and point counts. Update reads from offset ADDITIONAL_UTIL; GetBytes
 * writes from index 0 and trims the buffer to the bytes written.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using System.Text;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class DeviceDetails
    {
        public int LoopNumber { get; set; }
        public int Address { get; set; }
        public int SubAddress { get; set; }
        public string LocationText { get; set; }
        public BaseType Type { get; set; }
        public DeviceFamily Family { get; set; }
        public int RawType { get; set; }
        public int PCSpecifier { get; set; }
        public bool IsRemoteLEDSounder { get; set; }
        public int NumberOfInputPoints { get; set; }
        public int NumberOfOutputPoints { get; set; }

        public DeviceDetails()
        {

        }
        public DeviceDetails(bool isDeviceDetails, byte[] data)
        {
            Update(isDeviceDetails, data);
        }

        /// <summary>
        /// Base type with family, and PC specifier with the LED flag, each share one byte, so
        /// startIndex advances only after the second extract of each.
        /// </summary>
        public void Update(bool isDeviceDetails, byte[] data)
        {
            int startIndex = DeviceCommunicator.Utils.Constants.ADDITIONAL_UTIL;

            if (!isDeviceDetails)
            {
                // In the description form the text follows the address byte directly, with no
                // sub-address byte.
                LoopNumber = data[startIndex++];

                Address = data[startIndex++];

                //Extracting Description
                int descLength = Array.IndexOf<byte>(data, DeviceCommunicator.Utils.Constants.XEVENT_END) - DeviceCommunicator.Utils.Constants.INDEXING - startIndex;
                // The text ends INDEXING bytes before the first XEVENT_END. If no such byte
                // exists, the computed length is negative, GetString throws, and the exception
                // reaches the caller.
                LocationText = System.Text.Encoding.UTF8.GetString(data, startIndex, descLength);
            }
            else
            {
                //loop & Device Address 
                LoopNumber = data[startIndex++];

                Address = data[startIndex++];
                int result = DeviceCommunicator.Utils.Utilities.extract<byte>(data[startIndex], 0, 5);
                Type = (BaseType)result;

                result = DeviceCommunicator.Utils.Utilities.extract<byte>(data[startIndex++], 5, 7);
                Family = (DeviceFamily)result;

                RawType = data[startIndex++];


                result = DeviceCommunicator.Utils.Utilities.extract<byte>(data[startIndex], 0, 6);
                PCSpecifier = result;

                result = DeviceCommunicator.Utils.Utilities.extract<byte>(data[startIndex++], 6, 7);
                IsRemoteLEDSounder = (result > 0) ? (true) : (false);

                //Number of Input points
                NumberOfInputPoints = data[startIndex++];
                //Nunber of Output Points
                NumberOfOutputPoints = data[startIndex++];


            }
        }

        /// <summary>
        /// Here the options byte carries the request flag and the base type in both forms.
        /// </summary>
        public byte[] GetBytes(bool isDeviceDetailsRequest = false)
        {

            byte[] bytesReturned = new byte[DeviceCommunicator.Utils.Constants.SUB_XEVENT_DIAG_DIST_TYPE_BYTES_SIZE];
            int index = 0;

            bytesReturned[index++] = Convert.ToByte(LoopNumber);

            bytesReturned[index++] = Convert.ToByte(Address);

            short uplinkOptions = 0;
            short familyAndPCSpecifier = 0;

            uplinkOptions = (byte)DeviceCommunicator.Utils.Utilities.Insert<bool>(uplinkOptions, isDeviceDetailsRequest,
                DeviceCommunicator.Utils.Constants.DEVICE_DETAIL_IND, DeviceCommunicator.Utils.Constants.BYTE_SIZE);

            uplinkOptions = (byte)DeviceCommunicator.Utils.Utilities.Insert<BaseType>(uplinkOptions, Type,
              DeviceCommunicator.Utils.Constants.FIXED_ZERO, DeviceCommunicator.Utils.Constants.BASE_TYPE_SIZE);

            bytesReturned[index++] = Convert.ToByte(uplinkOptions);

            if (isDeviceDetailsRequest)
            {
                familyAndPCSpecifier = (byte)DeviceCommunicator.Utils.Utilities.Insert<DeviceFamily>(familyAndPCSpecifier, Family,
                    DeviceCommunicator.Utils.Constants.FIXED_ZERO, DeviceCommunicator.Utils.Constants.FAMILY_TYPE_SIZE);

                // The PC specifier is packed above the family bits, from FAMILY_TYPE_SIZE up to
                // BITARRAY_SIZE, in the fourth byte.
                bytesReturned[index++] = (byte)DeviceCommunicator.Utils.Utilities.Insert<int>(familyAndPCSpecifier, PCSpecifier,
                    DeviceCommunicator.Utils.Constants.FAMILY_TYPE_SIZE, DeviceCommunicator.Utils.Constants.BITARRAY_SIZE);
                familyAndPCSpecifier = 0;

                // The input count fills the bits below NUMBER_OF_INPUT_POINTS and the output count
                // the bits above it, up to BYTE_SIZE, all in one byte.
                familyAndPCSpecifier = (short)DeviceCommunicator.Utils.Utilities.Insert<int>(familyAndPCSpecifier, NumberOfInputPoints,
                    DeviceCommunicator.Utils.Constants.FIXED_ZERO, DeviceCommunicator.Utils.Constants.NUMBER_OF_INPUT_POINTS);


                familyAndPCSpecifier = (short)DeviceCommunicator.Utils.Utilities.Insert<int>(familyAndPCSpecifier, NumberOfOutputPoints,
                    DeviceCommunicator.Utils.Constants.NUMBER_OF_INPUT_POINTS, DeviceCommunicator.Utils.Constants.BYTE_SIZE);


                bytesReturned[index++] = Convert.ToByte(familyAndPCSpecifier);
            }
            else
            {
                // The text bytes must fit in the buffer after the three leading bytes, or
                // Array.Copy throws ArgumentException.
                byte[] descBytes = DeviceCommunicator.Utils.StringExtend.GetBytes(LocationText);
                Array.Copy(descBytes, 0, bytesReturned, index, descBytes.Length);
                index += descBytes.Length;
            }
            Array.Resize(ref bytesReturned, index);
            return bytesReturned;
        }
    }
}
