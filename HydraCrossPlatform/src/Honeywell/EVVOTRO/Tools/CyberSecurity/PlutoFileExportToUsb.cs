/*
 * Seals exported panel data with a passcode and checks imported files against it. WriteBytesToFile
 * appends an 8-byte random salt and a 32-byte SHA-256 digest to the panel data. That digest covers
 * the salt, a SHA-256 of the UTF-8 passcode followed by the salt, and every byte after the first
 * 35. AuthenticateImportedFile takes the salt back out of the file's tail, rebuilds the same
 * digest from the given passcode, and returns true only when it matches the trailing 32 bytes.
 * Both methods must therefore agree on the 35-byte header and the salt-then-digest trailer.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Honeywell.EVVOTRO.Tools.CyberSecurity
{
    public class PlutoFileExportToUsb
    {
        /// <summary>
        /// Returns null for empty input, while panel data shorter than the 35-byte header makes the
        /// array size below negative and throws. For example, 100 bytes of panel data give a
        /// 140-byte result, with the salt at offsets 100 to 107 and the digest at 108 to 139.
        /// </summary>
        public Byte[] WriteBytesToFile(Byte[] PanelData, String Passcode)
        {
            if (PanelData.Length > 0)
            {
                RandomNumberGenerator r = RandomNumberGenerator.Create();
                SHA256 sha256 = SHA256.Create();
                Byte[] salt = new Byte[8];
                // A fresh salt on each export means two exports of the same data and passcode end
                // with different digests.
                r.GetBytes(salt);
                var HashPasscode = new Byte[Encoding.UTF8.GetBytes(Passcode).Length + salt.Length];
                Encoding.UTF8.GetBytes(Passcode);

                System.Buffer.BlockCopy(Encoding.UTF8.GetBytes(Passcode), 0, HashPasscode, 0, (Encoding.UTF8.GetBytes(Passcode)).Length);
                System.Buffer.BlockCopy(salt, 0, HashPasscode, (Encoding.UTF8.GetBytes(Passcode)).Length, salt.Length);

                // The inner hash is SHA-256 over the passcode bytes immediately followed by the
                // salt.
                Byte[] HashPasscodenew = sha256.ComputeHash(HashPasscode);

                // The hash covers the configuration after the 35-byte file header, as
                // AuthenticateImportedFile reads it back.
                var remainingdata = new Byte[PanelData.Length - 35];
                System.Buffer.BlockCopy(PanelData, 35, remainingdata, 0, remainingdata.Length);

                Byte[] AppendPassCodeSalt = new byte[remainingdata.Length + HashPasscodenew.Length + salt.Length];

                // The digest input runs salt, inner hash, then the post-header data; the import
                // side has to build its bytes in exactly this order.
                System.Buffer.BlockCopy(salt, 0, AppendPassCodeSalt, 0, salt.Length);
                System.Buffer.BlockCopy(HashPasscodenew, 0, AppendPassCodeSalt, salt.Length, HashPasscodenew.Length);
                System.Buffer.BlockCopy(remainingdata, 0, AppendPassCodeSalt, (HashPasscodenew.Length + salt.Length), remainingdata.Length);

                Byte[] OverallHash = sha256.ComputeHash(AppendPassCodeSalt);


                Byte[] fileData = new Byte[PanelData.Length + OverallHash.Length + salt.Length];


                // The header is copied out but not hashed, so changing bytes 0 to 34 leaves the
                // digest unchanged.
                System.Buffer.BlockCopy(PanelData, 0, fileData, 0, PanelData.Length);

                System.Buffer.BlockCopy(salt, 0, fileData, PanelData.Length, salt.Length);

                System.Buffer.BlockCopy(OverallHash, 0, fileData, salt.Length + PanelData.Length, OverallHash.Length);

                return fileData;

            }

            return null;
        }

        public Boolean AuthenticateImportedFile(Byte[] FileData, string Passcode)
        {
            // Empty input yields false. Inputs shorter than 40 bytes index out of range, and
            // inputs of 40 to 74 bytes make a negative array size, so both throw rather than
            // return false.
            if (FileData.Length > 0)
            {
                SHA256 sha256 = SHA256.Create();
                int retrievehashedfilestart = 35;
               

                Byte[] salt = new Byte[8];

                int InitialHeaderend = (FileData.Length - salt.Length - 32);// 32 is the length of the final hash vale
                int SaltHeaderEnd = (FileData.Length - 32); // until the end of the file
                int count = 0;

                // Copies the 8 bytes just before the final 32-byte digest; for a 140-byte file
                // that is offsets 100 to 107.
                while (InitialHeaderend < SaltHeaderEnd)
                {
                    salt[count] = FileData[InitialHeaderend];
                    InitialHeaderend++;
                    count++;
                }
                var HashPasscode = new Byte[Encoding.UTF8.GetBytes(Passcode).Length + salt.Length];

                System.Buffer.BlockCopy(Encoding.UTF8.GetBytes(Passcode), 0, HashPasscode, 0, (Encoding.UTF8.GetBytes(Passcode)).Length);
                System.Buffer.BlockCopy(salt, 0, HashPasscode, (Encoding.UTF8.GetBytes(Passcode)).Length, salt.Length);


                Byte[] HashPasscodenew = sha256.ComputeHash(HashPasscode);

                // The hashed data runs from offset 35 up to the salt; for a 140-byte file that is
                // 140 - 35 - 40 = 65 bytes, matching what was hashed on export.
                var remainingdatastart = FileData.Length - retrievehashedfilestart - 40; //40 = 8 bytes for salt + 32 bytes for overall hash
                var receiveddatahash = new Byte[32]; //this is constant after SHA256 as the length of hash file 32 bytes


                System.Buffer.BlockCopy(FileData, (FileData.Length - receiveddatahash.Length), receiveddatahash, 0, receiveddatahash.Length);

                var remainingdata = new Byte[remainingdatastart];
                System.Buffer.BlockCopy(FileData, retrievehashedfilestart, remainingdata, 0, remainingdata.Length);

                Byte[] AppendPassCodeSalt = new byte[remainingdata.Length + salt.Length + HashPasscodenew.Length];

                System.Buffer.BlockCopy(salt, 0, AppendPassCodeSalt, 0, salt.Length);
                System.Buffer.BlockCopy(HashPasscodenew, 0, AppendPassCodeSalt, salt.Length, HashPasscodenew.Length);
                System.Buffer.BlockCopy(remainingdata, 0, AppendPassCodeSalt, (HashPasscodenew.Length + salt.Length), remainingdata.Length);



                Byte[] OverallHash = sha256.ComputeHash(AppendPassCodeSalt);

                string testhash = Convert.ToBase64String(receiveddatahash);
                string compareHash = Convert.ToBase64String(OverallHash);

                // The Base64 strings are equal exactly when the 32 digest bytes are, so a wrong
                // passcode, altered data after the header, or a changed salt all give false.
                if (testhash.Equals(compareHash))
                {
                    return true;
                }

               


            }
			return false;
        }


    }
}
