using System.IO;
using System.Security.Cryptography;

namespace SurfaceLogging
{
    /// <summary>
    /// AES (CBC, PKCS7) decryption of a UTF-8 string, as the zip password file is stored.
    /// </summary>
    public static class Encryption
    {
        public static string DecryptStringFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                aes.IV = IV;
                using (ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV))
                using (var memory = new MemoryStream(cipherText))
                using (var crypto = new CryptoStream(memory, decryptor, CryptoStreamMode.Read))
                using (var reader = new StreamReader(crypto))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
