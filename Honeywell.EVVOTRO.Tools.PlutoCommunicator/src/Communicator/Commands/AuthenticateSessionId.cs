/*
 * Builds the 21-byte request that proves the tool holds the shared key. It decrypts the stored
 * session id, adds one to it, re-encrypts it and places it after the command byte, so it needs the
 * key set up by CryptographyAgent beforehand.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels;
using System.Text;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands
{
    public class AuthenticateSessionId : ICommand
    {
        #region Vars

        public readonly byte CMD_VERIFY_SESSION_ID = 0x96;
      

        #endregion

        #region Methods

        public byte[] GetBytes()
        {
            // One command byte plus 20 bytes: a 4-byte value under AES-GCM with a 128-bit tag
            // encrypts to 4 + 16 = 20 bytes, which fills the rest exactly.
            byte[] cmd = new byte[21];
            byte[] idinbyte = new byte[4];
            cmd[0] = CMD_VERIFY_SESSION_ID;

            #region Sesion Id Creation

            // The decrypt call rethrows on a wrong key or a failed tag check, so GetBytes throws
            // in that case.
            byte[] noncebyteArray = CryptographyAgent.decrypt(PlutoLicenseSetting.EncryptedSeesionIdbytes);

            // Reads the first four bytes little-endian and adds one, e.g. 05 00 00 00 gives 5,
            // then 6, written back as 06 00 00 00.
            uint id = (uint)(noncebyteArray[0] + (noncebyteArray[1] << 8) + (noncebyteArray[2] << 16) + (noncebyteArray[3] << 24));
            id += 1; //Incrementing for the next sequence-number.

            idinbyte[0] = (byte)id;
            idinbyte[1] = (byte)(id >> 8);
            idinbyte[2] = (byte)(id >> 16);
            idinbyte[3] = (byte)(id >> 24);

            byte[] encryptedId = CryptographyAgent.encrypt(idinbyte);

            StringBuilder hex1 = new StringBuilder(encryptedId.Length * 2);
            foreach (byte b in encryptedId)
                hex1.AppendFormat("{0:x2}", b);
            string result8 = hex1.ToString();
            System.Console.WriteLine(string.Format("Bouncy Castal EncryptedId Data=  {0}", result8));

            #endregion

            System.Array.Copy(encryptedId, 0, cmd, 1, encryptedId.Length);
            return cmd;
        }

        public string GetName()
        {
            return "Get panel Session ID";
        }

        #endregion
    }
}
