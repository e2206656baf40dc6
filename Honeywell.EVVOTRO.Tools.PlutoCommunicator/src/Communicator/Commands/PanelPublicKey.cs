/*
 * Builds the 65-byte request that sends the tool's public key to the panel, making a fresh key
 * pair on each call.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using System;
using System.Text;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands
{
    public class PanelPublicKey : ICommand
    {
        #region Vars

        public readonly byte CMD_GET_PANEL_PUBLIC_KEY = 0x92;

        public static byte[] ToolPublicKey = new byte[64];
        #endregion

        #region Methods

        public byte[] GetBytes()
        {
            // One command byte followed by the 64 bytes of the X and Y coordinates.
            var cmdBytes = new byte[1 + 64];
            cmdBytes[0] = CMD_GET_PANEL_PUBLIC_KEY;
            // Replaces both this static field and CryptographyAgent.keyPair, so a later shared-key
            // derivation uses the pair from the most recent call.
            ToolPublicKey = CryptographyAgent.GenerateToolKeyPair();
            // Starting at 1 leaves out the encoded key's first byte, the point-format marker;
            // index 0 keeps the command code.
            for (int i = 1; i < ToolPublicKey.Length; i++)
            {
              
                    cmdBytes[i] = ToolPublicKey[i];
               

            }
           
            StringBuilder hex = new StringBuilder(cmdBytes.Length * 2);
            foreach (byte b in ToolPublicKey)
                hex.AppendFormat("{0:x2}", b);
            string result = hex.ToString();
            Console.WriteLine(string.Format("bData  PanelPublicKey class {0}", result));

            return cmdBytes;
        }

        public string GetName()
        {
            return "Get panel public Key";
        }

        #endregion
    }
}
