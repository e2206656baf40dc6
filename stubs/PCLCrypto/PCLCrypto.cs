// Stand-in for the PCLCrypto package, which no registry serves: only the members the app calls
// (PBKDF2 key derivation, AES-CBC with PKCS7 padding), on System.Security.Cryptography.
using System.Security.Cryptography;

namespace PCLCrypto
{
    public enum SymmetricAlgorithm { AesCbcPkcs7 }

    /// <summary>
    /// A symmetric key made by <see cref="SymmetricKeyAlgorithmProvider.CreateSymmetricKey"/>.
    /// </summary>
    public interface ICryptographicKey
    {
        byte[] KeyMaterial { get; }
    }

    public static class NetFxCrypto
    {
        public static DeriveBytes DeriveBytes { get; } = new DeriveBytes();
    }

    public static class WinRTCrypto
    {
        public static SymmetricKeyAlgorithmProvider SymmetricKeyAlgorithmProvider { get; } = new SymmetricKeyAlgorithmProvider();
        public static CryptographicEngine CryptographicEngine { get; } = new CryptographicEngine();
    }

    public class DeriveBytes
    {
        /// <summary>
        /// PBKDF2 with HMAC-SHA1 over the UTF-8 bytes of the password.
        /// </summary>
        public byte[] GetBytes(string password, byte[] salt, int iterations, int countBytes) =>
            Rfc2898DeriveBytes.Pbkdf2(password, salt, iterations, HashAlgorithmName.SHA1, countBytes);
    }

    public class SymmetricKeyAlgorithmProvider
    {
        /// <summary>
        /// AES-CBC with PKCS7 padding, the one algorithm there is.
        /// </summary>
        public SymmetricKeyAlgorithmProvider OpenAlgorithm(SymmetricAlgorithm algorithm) => this;

        public ICryptographicKey CreateSymmetricKey(byte[] keyMaterial) => new AesKey { KeyMaterial = (byte[])keyMaterial.Clone() };

        class AesKey : ICryptographicKey
        {
            public byte[] KeyMaterial { get; set; }
        }
    }

    public class CryptographicEngine
    {
        /// <summary>
        /// AES-CBC with PKCS7 padding; with no IV, a zero IV is used.
        /// </summary>
        public byte[] Encrypt(ICryptographicKey key, byte[] data, byte[] iv = null)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key.KeyMaterial;
                return aes.EncryptCbc(data, iv ?? new byte[aes.BlockSize / 8], PaddingMode.PKCS7);
            }
        }
    }
}
