/*
 * Encrypts and decrypts strings with a Rijndael cipher whose key is the UTF-8 bytes of Key and
 * whose IV is the fixed array _key1, both shared by the two methods so that the output of one can
 * be fed back into the other. Encryption turns UTF-8 bytes into ciphertext and then into Base64.
 * Decryption reverses that path and strips NUL characters from the decoded text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SelsaRo.U8.OrderCenter
{
    /// <summary>
    /// AES加解密帮助类
    /// </summary>
    public class AESHelper
    {
        /// <summary>
        /// Both methods use this as the IV. Its length must match the cipher's block size, which is
        /// 16 bytes by default for Rijndael.Create, or the IV setter throws.
        /// </summary>
        static readonly byte[] _key1 = new byte[16] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        private static string Key
        {
            get { return "YOUR_AES_KEY_16B"; }
        }

        /// <summary>
        /// AES加密
        /// </summary>
        /// <param name="plainText">待加密字符串</param>
        /// <returns></returns>
        public static string AESEncrypt(string plainText)
        {
            SymmetricAlgorithm symAlg = Rijndael.Create();
            byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);

            // The UTF-8 byte count of Key must be a legal AES key size (16, 24 or 32 bytes),
            // otherwise this setter throws.
            symAlg.Key = Encoding.UTF8.GetBytes(Key);
            symAlg.IV = _key1;
            byte[] bytes = null;
            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, symAlg.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    csEncrypt.Write(plainTextBytes, 0, plainTextBytes.Length);
                    // FlushFinalBlock writes the padded last block, so the ciphertext has to be
                    // read from the memory stream only after this call.
                    csEncrypt.FlushFinalBlock();
                    bytes = msEncrypt.ToArray();
                    csEncrypt.Close();
                    msEncrypt.Close();
                }
            }
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// AES解密
        /// </summary>
        /// <param name="showText"></param>
        /// <returns></returns>
        public static string AESDecrypt(string showText)
        {
            byte[] encryptedBytes = Convert.FromBase64String(showText);
            SymmetricAlgorithm symAlg = Rijndael.Create();
            symAlg.Key = Encoding.UTF8.GetBytes(Key);
            symAlg.IV = _key1;
            byte[] bytes = new byte[encryptedBytes.Length];
            using (MemoryStream msEncrypt = new MemoryStream(encryptedBytes))
            {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, symAlg.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    int total = 0, read;
                    // Read may return fewer bytes than asked, so the loop keeps reading until the
                    // buffer is full or the stream returns 0.
                    while (total < bytes.Length && (read = csEncrypt.Read(bytes, total, bytes.Length - total)) > 0)
                        total += read;
                    csEncrypt.Close();
                    msEncrypt.Close();
                }
            }
            // The buffer has the ciphertext's length, so its unused tail stays zero. For example,
            // a 5-byte text encrypts to 16 bytes and decrypts into 5 bytes plus 11 NULs, and this
            // call drops those NULs.
            return Encoding.UTF8.GetString(bytes).Replace("\0", "");
        }
    }
}
