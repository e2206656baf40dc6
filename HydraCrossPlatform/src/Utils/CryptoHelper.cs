using System.Linq;
using System.Text;
using PCLCrypto;

namespace HydraCrossPlatform.Utils
{
    /// <summary>
    /// Performs AES-CBC encryption with a derived key. 
    /// Makes use of PCL.Crypto.
    /// </summary>
    class CryptoHelper
    {
        /// <summary>
        /// Creates the salt for cryptographic derivation
        /// </summary>
        /// 
        public static byte[] CreateSalt(string SerialNumberFromPanel)
        {
           // The salt is just the UTF-8 bytes of the serial number, so the same serial and
           // password always derive the same key.
           return Encoding.UTF8.GetBytes(SerialNumberFromPanel);
            
        }

        /// <summary>
        /// Creates a key from a password and salt using PBKDF2
        /// </summary>
        /// <param name="password">Password used to derive the key.</param>
        /// <param name="salt">Salt used to derive the key.</param>
        /// <param name="keyLengthInBytes">Length of the key that you need.</param>
        /// <param name="iterations">Number of iterations to run - impacts performance.</param>
        /// <returns></returns>
        public static byte[] CreateDerivedKey(string password, byte[] salt, int keyLengthInBytes = 32, int iterations = 1000)
        {
            // PCLCrypto takes the iteration count before the key length; the 32-byte default
            // yields an AES-256 key.
            return NetFxCrypto.DeriveBytes.GetBytes(password, salt, iterations, keyLengthInBytes);
        }

        /// <summary>
        /// Encrypts a UTF8 string using AES-CBC.
        /// </summary>
        /// <param name="data">Data you want to encrypt.</param>
        /// <param name="password">Password used to derive your encryption key.</param>
        /// <param name="salt">Salt used to perform the key derivation.</param>
        /// <returns>The encrypted bytes.</returns>
        public static byte[] Encrypt(string data, string password, byte[] salt)
        {
            var derivedKey = CreateDerivedKey(password, salt);
            // PKCS7 padding rounds the output up to whole 16-byte blocks: 5 bytes of UTF-8 give
            // 16, exactly 16 give 32.
            var symetricKey = WinRTCrypto.SymmetricKeyAlgorithmProvider.OpenAlgorithm(SymmetricAlgorithm.AesCbcPkcs7);
            ICryptographicKey key = symetricKey.CreateSymmetricKey(derivedKey);
            return WinRTCrypto.CryptographicEngine.Encrypt(key, Encoding.UTF8.GetBytes(data));
        }
    }
}
