/*
 * Checks a user-entered registration key against a panel serial number. Challenge bytes are
 * derived from the serial number, the hex-decoded key is spliced into a copy of them at fixed
 * positions, and the key passes only if that copy equals the challenge byte for byte. A null key
 * or a mismatch returns false, while malformed key text raises an exception.
 */
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using System;
using System.Linq;
using Xamarin.Forms;

namespace HydraCrossPlatform.Utils
{
    class PanelRegistration
    {
        public static bool ValidateRegistrationKey(string InputRegkey, UInt32 PanelSerialNumber)
        {
            // A null key is rejected quietly, without logging or throwing.
            if(InputRegkey == null)
                return false;

            byte[] challangeBytes = GenerateChallange(PanelSerialNumber);

            if (challangeBytes == null)
                return false;

            byte[] finalRegKeyBytes;
            try
            {
                finalRegKeyBytes = GenerateRegistrationKey(InputRegkey, challangeBytes);
            }
            catch (Exception ex)
            {
                // Failures while building the key, including a decoded key too short for the
                // splice, are logged and rethrown wrapped, so the caller gets an exception rather
                // than false.
                DependencyService.Get<ILogger>().Error("PanelRegistration", "Registration key generation failed! ex: " + ex.StackTrace);
                throw new Exception("Registration key generation failed!", ex);
            }

            if (finalRegKeyBytes == null)
                return false;

            return ValidateChallange(challangeBytes, finalRegKeyBytes);
        }

        private static byte[] GenerateChallange(UInt32 SerialNumberFromPanel)
        {
            try
            {
                long challange = 6500000000;
                // The serial number is zero-padded to at least eight digits for the salt, e.g.
                // 1234 becomes "00001234".
                string salt = string.Format("{0,0:d8}", SerialNumberFromPanel);
                long parsePanelSerailNumber1 = (challange + (long)SerialNumberFromPanel);
                byte[] saltBytes = CryptoHelper.CreateSalt(salt);
                return CryptoHelper.Encrypt(parsePanelSerailNumber1.ToString(),parsePanelSerailNumber1.ToString(),saltBytes);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("PanelRegistraction", "GenerateChallange exception: " + ex.StackTrace);
                throw;
            }
        }

        public static byte[] GenerateRegistrationKey(string InputRegKey, byte[] ChallangeBytes)
        {
            byte[] FinalRegKey = new byte[ChallangeBytes.Length];
            byte[] InputRegKeyBytes = new byte[16];
            try
            {
                InputRegKeyBytes = ConvertHexStringToByteArray(InputRegKey.Replace("-", ""));
            }
            catch(Exception ex)
            {
                DependencyService.Get<ILogger>().Error("PanelRegistraction", "GenerateRegistrationKey exception: " + ex.StackTrace);
                throw new Exception("Invalid Input",ex);
            }
            // With a 16-byte challenge, bytes 0, 1 and 4–9 are copied from the challenge, bytes
            // 2–3 take key bytes 0–1, and the second loop fills bytes 10–15 from key bytes 2–7;
            // the key therefore needs at least challenge length minus 8 bytes, or the indexing
            // throws.
            for (int i = 0; i < FinalRegKey.Length - 6; i++)
            {
                if (i == 2)
                    FinalRegKey[i] = InputRegKeyBytes[i - 2];
                else if (i == 3)
                    FinalRegKey[i] = InputRegKeyBytes[i - 2];
                else
                    FinalRegKey[i] = ChallangeBytes[i];
            }
            for (int i = 10; i < FinalRegKey.Length; i++)
            {
                FinalRegKey[i] = InputRegKeyBytes[i - 8];
            }
            return FinalRegKey;
        }

        private static bool ValidateChallange(byte[] PanelChallangeBytes, byte[] FinalRegKeyBytes)
        {
            try
            {
                if(PanelChallangeBytes == null || FinalRegKeyBytes == null)
                    return false;
                if (PanelChallangeBytes.Length == FinalRegKeyBytes.Length)
                {
                    int i;
                    // The index stops at the first mismatch, so it reaches the array length only
                    // when every byte agrees; two empty arrays count as equal.
                    for (i = 0; i < PanelChallangeBytes.Length; i++)
                    {
                        if (PanelChallangeBytes[i] != FinalRegKeyBytes[i])
                            break;
                    }
                    if (i == PanelChallangeBytes.Length)
                        return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("PanelRegistraction", "ValidateChallange exception: " + ex.StackTrace);
                throw;
            }
        }

        private static byte[] ConvertHexStringToByteArray(String HexString)
        {
            // Reads the string two characters at a time as hex bytes, e.g. "0A1B" gives 0x0A and
            // 0x1B; an odd length or a non-hex character throws, and the caller turns that into an
            // "Invalid Input" exception.
            return Enumerable.Range(0, HexString.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(HexString.Substring(x, 2), 16))
                             .ToArray();
        }
    }
}
