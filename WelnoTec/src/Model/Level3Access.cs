/*
 * Holds a level 3 access code. getBinaryPayload returns what GetBytes builds, and GetBytes writes
 * no bytes, so the result has length zero.
 */
using System;
using DeviceCommunicator.Utils;

namespace WelnoTec.Model
{
    public class Level3Access
    {
        public int Leve3AccessCode;
        public Level3Access()
        {

        }
        public byte[] GetBytes()
        {   
            Byte[] bOutputPointDetails = new byte[100];
            int nCount = 0;

            Array.Resize(ref bOutputPointDetails, nCount);
            return bOutputPointDetails;
        }


        public byte[] getBinaryPayload()
        {
            return GetBytes();
        }
    }
}
