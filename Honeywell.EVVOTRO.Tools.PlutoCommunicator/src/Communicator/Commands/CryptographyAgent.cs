/*
 * Holds the process-wide ECDH and AES-GCM state for the link to the panel, shared by every caller
 * through static fields. GenerateToolKeyPair creates a P-256 key pair and keeps it in keyPair.
 * GenerateEcdhScreteKey must run after it: it combines that private key with the panel's public
 * key into the 32-byte genKey and sets iv. encrypt and decrypt then use genKey, iv and a fixed
 * associated-data string, so their output depends on that order. The hex helpers turn bytes into
 * text for logging and turn text back into bytes.
 */
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Sec;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Math.EC;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Encoders;
using Org.BouncyCastle.X509;
using System;
using System.Globalization;
using System.Text;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands
{
    public class CryptographyAgent
    {
        /// <summary>
        /// Sizes in bits; NewIv and NewKey divide by 8, giving 16-byte nonces and 32-byte keys.
        /// </summary>
        public static readonly int NonceBitSize = 128;
        public static readonly int MacBitSize = 128;
        public static readonly int KeyBitSize = 256;

        private CryptographyAgent()
        { /* no instantiation */ }

        /// <summary>
        /// Written by GenerateToolKeyPair and read by GenerateEcdhScreteKey; stays null until the
        /// first key pair is made.
        /// </summary>
        public static AsymmetricCipherKeyPair keyPair = null;
        /// <summary>
        /// AES key used by encrypt and decrypt; replaced with the 32-byte agreement result when the
        /// shared key is derived.
        /// </summary>
        public static byte[] genKey = new byte[32];
        /// <summary>
        /// GCM nonce used by both encrypt and decrypt; overwritten when the shared key is derived.
        /// </summary>
        public static byte[] iv = new byte[16]; 
         /// <summary>
         /// Passed as associated data to every GCM call, so the other side must authenticate the
         /// same bytes or the tag check fails.
         /// </summary>
         private static string AAD = "Pluto_BLE_Secure";

        public static byte[] NewKey()
        {
            var secureRandom = new SecureRandom();
            var key = new byte[KeyBitSize / 8];
            secureRandom.NextBytes(key);
            return key;
        }

        public static byte[] NewIv()
        {
            var secureRandom = new SecureRandom();
            var nonce = new byte[NonceBitSize / 8];
            secureRandom.NextBytes(nonce);
            return nonce;
        }

        /// <summary>
        /// Parses two hex digits per byte, high nibble first: "1aF0" gives {0x1A, 0xF0}. A trailing
        /// odd digit is dropped by the integer division, and a non-hex character makes byte.Parse
        /// throw.
        /// </summary>
        public static byte[] HexToByte(String hexStr)
        {
            byte[] Encrpdata = new byte[hexStr.Length / 2];
            for (int i = 0; i < hexStr.Length / 2; i++)
            {
                byte firstValue = byte.Parse(hexStr.Substring(2 * i, 1), NumberStyles.HexNumber);
                int full = byte.Parse(hexStr.Substring(2 * i + 1, 1), NumberStyles.HexNumber) | firstValue << 4;
                Encrpdata[i] = (byte)full;
            }

            return Encrpdata;
        }


        /// <summary>
        /// Upper-case hex, two digits per byte; an empty array gives an empty string.
        /// </summary>
        public static String toHex(byte[] data)
        {
            String asciiStr = "";
            foreach (var item in data)
            {
               
                    asciiStr += item.ToString("X2") ;
                


            }
            return asciiStr;
        }

        /// <summary>
        /// Writes each UTF-16 code unit as lower-case hex of at least two digits: "A" gives "41",
        /// while a unit above 0xFF gives more digits, e.g. 945 gives "3b1".
        /// </summary>
        public static String toHex(String asciiString)
        {
            String hex = "";
            string input = asciiString;
            for (int i = 0; i < input.Length; i++)
            {
                int values = input[i];
                hex += String.Format("{0:x2}", Convert.ToUInt32(values.ToString()));
            }
            return hex;
        }

        

        #region New CryptographyAgent

        /// <summary>
        /// Returns the public point from the SubjectPublicKeyInfo bit string; with Bouncy Castle's
        /// default uncompressed encoding that is 0x04 then 32-byte X and Y, 65 bytes. On any
        /// exception the message is printed and the zero-filled 64-byte buffer is returned.
        /// </summary>
        public static byte[] GenerateToolKeyPair() // Tool Key Pair
        {

            byte[] ToolPubKey = new byte[64];
            try
            {

                // The keys are generated with the P-256 domain parameters, which is the same curve
                // as secp256r1.
                X9ECParameters parameters = NistNamedCurves.GetByName("P-256");
                X9ECParameters paraSecP256r1 = SecNamedCurves.GetByName("secp256r1");

                ECKeyGenerationParameters EcIp = new ECKeyGenerationParameters(new ECDomainParameters(parameters.Curve, parameters.G, parameters.N, parameters.H, parameters.GetSeed()), new SecureRandom());
                ECKeyPairGenerator Ecg = new ECKeyPairGenerator("ECDH"); //ECKeyPairGenerator From Bouncy Castle
                Ecg.Init(EcIp);
                // Stored statically so the later agreement in GenerateEcdhScreteKey uses this
                // private key; each call replaces the previous pair.
                keyPair = Ecg.GenerateKeyPair();

                IBasicAgreement Beka = AgreementUtilities.GetBasicAgreement("ECDH");
                Beka.Init(keyPair.Private);


                //Generate Tool Public Key
                ToolPubKey = SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(keyPair.Public).PublicKeyData.GetBytes();

                StringBuilder hex = new StringBuilder(ToolPubKey.Length * 2);
                foreach (byte b in ToolPubKey)
                    hex.AppendFormat("{0:x2}", b);
                string result = hex.ToString();
                System.Console.WriteLine(string.Format("ToolPubKey at Keypair Gen {0}", result));
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            return ToolPubKey;

        }

        public static string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }

        /// <summary>
        /// Derives the shared AES key by rebuilding the panel's point from PanelPublicKey and
        /// running ECDH with the private key in keyPair. The result is normalised to exactly 32
        /// bytes in genKey. If keyPair is still null, or any other step throws, the error is only
        /// printed and genKey and iv keep their earlier values.
        /// </summary>
        public static void GenerateEcdhScreteKey(byte[] PanelPublicKey)  // Built Gen Key
        {
            try
            {
                // Two hex characters per byte, so a 64-byte key gives 128 characters: the first 64
                // are X and the next 64 are Y. A shorter key makes Substring throw.
                string panelkey = ByteArrayToString(PanelPublicKey);

                X9ECParameters parameters = NistNamedCurves.GetByName("P-256");
                X9ECParameters paraSecP256r1 = SecNamedCurves.GetByName("secp256r1");

                ECKeyGenerationParameters EcIp = new ECKeyGenerationParameters(new ECDomainParameters(parameters.Curve, parameters.G, parameters.N, parameters.H, parameters.GetSeed()), new SecureRandom());
                ECKeyPairGenerator Ecg = new ECKeyPairGenerator("ECDH"); //ECKeyPairGenerator From Bouncy Castle
                Ecg.Init(EcIp);

                IBasicAgreement Beka = AgreementUtilities.GetBasicAgreement("ECDH");
                Beka.Init(keyPair.Private);



                // From here to the panel key parsing, the tool's own key is only turned into text
                // for the console; none of it feeds the agreement.
                ECPublicKeyParameters pubKeyParams = (ECPublicKeyParameters)keyPair.Public;
                string xCrd = pubKeyParams.Q.XCoord.ToBigInteger().ToString();
                string yCrd = pubKeyParams.Q.YCoord.ToBigInteger().ToString();
                 byte[] ToolPubKey = SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(keyPair.Public).PublicKeyData.GetBytes();

                StringBuilder hex1 = new StringBuilder(ToolPubKey.Length * 2);
                foreach (byte b in ToolPubKey)
                    hex1.AppendFormat("{0:x2}", b);
                string result1 = hex1.ToString();
                System.Console.WriteLine(string.Format("ToolPubKey while PMS {0}", result1));

                ECPublicKeyParameters pubCrd = (ECPublicKeyParameters)keyPair.Public;
                byte[] xBit = pubCrd.Q.XCoord.ToBigInteger().ToByteArray();
                byte[] yBit = pubCrd.Q.YCoord.ToBigInteger().ToByteArray();


                StringBuilder hex2 = new StringBuilder(xBit.Length * 2);
                foreach (byte b in xBit)
                    hex2.AppendFormat("{0:x2}", b);
                string result2 = hex2.ToString();

                StringBuilder hex3 = new StringBuilder(yBit.Length * 2);
                foreach (byte b in yBit)
                    hex3.AppendFormat("{0:x2}", b);
                string result3 = hex3.ToString();

                System.Console.WriteLine(string.Format("Alice X coordinate {0}", result2));
                System.Console.WriteLine(string.Format("Alice Y coordinate {0}", result3));


                string Pkx = panelkey.Substring(0, 64);
                string Pky = panelkey.Substring(64, 64);

                System.Console.WriteLine("Panel Public Key =");
                System.Console.WriteLine(panelkey);


                FpCurve OCurve = (FpCurve)parameters.Curve;

                System.Console.WriteLine("Now create shared Scret key using Panel's Public Key");

                // Both coordinates are read as unsigned big-endian hex and placed in the field of
                // the curve's prime Q.
                FpFieldElement X = new FpFieldElement(OCurve.Q, new BigInteger(Pkx, 16));
                FpFieldElement Y = new FpFieldElement(OCurve.Q, new BigInteger(Pky, 16));

                ECPoint pnlpubCrd = new FpPoint(paraSecP256r1.Curve, X, Y);

                AsymmetricKeyParameter ParmAlg = new ECPublicKeyParameters("ECDH", pnlpubCrd, SecObjectIdentifiers.SecP256r1);
                // The agreement value is a BigInteger whose signed big-endian ToByteArray has 33
                // bytes when the top bit is set, because a zero sign byte is added. It has fewer
                // than 32 bytes when leading bytes are zero.
                genKey = Beka.CalculateAgreement(ParmAlg).ToByteArray();

                // 33 bytes: the leading sign byte is dropped, so 00 9A followed by 31 more bytes
                // becomes 9A followed by those 31.
                if (genKey.Length > 32)
                {
                    byte[] key32 = new byte[32];
                    Array.Copy(genKey, 1, key32, 0, 32);
                    genKey = key32;
                }
                else if (genKey.Length < 32)
                {
                    // Fewer than 32 bytes: the value is right-aligned in a zeroed buffer, so a
                    // 31-byte value gains one leading zero and keeps its numeric value.
                    byte[] key32 = new byte[32];
                    Array.Copy(genKey, 0, key32, 32 - genKey.Length, genKey.Length);
                    genKey = key32;
                }

                string IVVal = "0123456789012345";
                iv = Encoding.UTF8.GetBytes(IVVal);

            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.Message);
            }


        }

        /// <summary>
        /// AES-GCM with genKey, iv and the fixed associated data; the output is the ciphertext
        /// followed by the 16-byte tag, so n bytes in give n + 16 out. On an exception the error is
        /// printed and the buffer allocated so far is returned instead of throwing.
        /// </summary>
        public static byte[] encrypt(byte[] plainBytes) // Working AES
        {
            string Encrpt = string.Empty;
            byte[] encrypted = new byte[plainBytes.Length];
            try
            {

                byte[] KE_AAD = Encoding.UTF8.GetBytes(AAD);

                GcmBlockCipher KE_AAD_Cipher = new GcmBlockCipher(new AesFastEngine());
                AeadParameters KE_AAD_Param = new AeadParameters(new KeyParameter(genKey), 128, iv, KE_AAD);

                // Passing true selects encryption.
                KE_AAD_Cipher.Init(true, KE_AAD_Param);
                encrypted = new byte[KE_AAD_Cipher.GetOutputSize(plainBytes.Length)];
                int KE_Len = KE_AAD_Cipher.ProcessBytes(plainBytes, 0, plainBytes.Length, encrypted, 0);
                // DoFinal writes any remaining ciphertext after the KE_Len bytes already produced
                // and appends the tag.
                KE_AAD_Cipher.DoFinal(encrypted, KE_Len);

                Convert.ToBase64String(encrypted, Base64FormattingOptions.None);

            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.Message);
                System.Console.WriteLine(err.StackTrace);

            }
            return encrypted;
        }

        /// <summary>
        /// Reverses encrypt: the input must be ciphertext plus its 16-byte tag under the same
        /// genKey, iv and associated data, and n bytes in give n - 16 out. Any error, including a
        /// failed tag check in DoFinal, is printed and rethrown.
        /// </summary>
        public static byte[] decrypt(byte[] EncryptedData) // Working AES Decrypt
        {
            var res = string.Empty;
            byte[] KE_AAD = Encoding.UTF8.GetBytes(AAD);
            byte[] decrypted = new byte[EncryptedData.Length];
            try
            {

                GcmBlockCipher KE_AAD_Cipher = new GcmBlockCipher(new AesFastEngine());
                AeadParameters KE_AAD_Param = new AeadParameters(new KeyParameter(genKey), 128, iv, KE_AAD);

                KE_AAD_Cipher.Init(false, KE_AAD_Param);
                decrypted = new byte[KE_AAD_Cipher.GetOutputSize(EncryptedData.Length)];
                int KE_len = KE_AAD_Cipher.ProcessBytes(EncryptedData, 0, EncryptedData.Length, decrypted, 0);
                KE_AAD_Cipher.DoFinal(decrypted, KE_len);

                res = Encoding.UTF8.GetString(decrypted).TrimEnd("\r\n\0".ToCharArray());

            }
            catch (System.Exception err)
            {
                System.Console.WriteLine(err.Message);
                System.Console.WriteLine(err.StackTrace);
                throw;
            }
            return decrypted;
        }
        #endregion
    }
}
