/*
 * Frames device details for sending: the set-device-ID command byte followed by the bytes that
 * DeviceDetailModel builds, with the stored flag passed through to GetBytesDeviceDetails.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System;

namespace BraneRen.Communicator.Command
{
    class SetDeviceID : ICommand
    {
        public DeviceDetailModel data;
        private bool isDeviceDetailsRequest;

        public SetDeviceID(DeviceDetailModel request, Boolean isDevDetailsRequested)
        {
            data = request;
            this.isDeviceDetailsRequest = isDevDetailsRequested;
        }

        public byte[] GetBytes()
        {
            // The model is serialized once here and its length is cached, so the copy loop works
            // on a single snapshot. An empty result gives a one-byte frame.
            byte[] _DeviceIDbytes = data.GetBytesDeviceDetails(this.isDeviceDetailsRequest);
            int length = _DeviceIDbytes.Length;
            byte[] cbytes = new byte[length + 1];
            int index = 0;
            int _DeviceIDIndex = 0;
            cbytes[index++] = Constants.CMD_SET_DEVICE_ID_POINT_TEXT;
            while (_DeviceIDIndex < length)
            {
                cbytes[index++] = _DeviceIDbytes[_DeviceIDIndex++];
            }
            return cbytes;
        }

        public string GetName()
        {
            return "Set Device ID";
        }

    }
}
