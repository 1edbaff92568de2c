using System;
using System.Security.Cryptography;
using System.Text;

namespace CyvoNor.Helpers
{
    /// <summary>
    /// Encrypts the names and e-mails that travel to the backend, with TripleDES in ECB mode, so the
    /// same text always gives the same cipher text and the backend can match encrypted values.
    /// </summary>
    public static class CryptorHelper
    {
        public static readonly string key = "YOUR_ENCRYPTION_KEY";

        public static string Encrypt(string toEncrypt, string key, bool useHashing)
        {
            byte[] data = Encoding.UTF8.GetBytes(toEncrypt);
            using (var tdes = CreateAlgorithm(key, useHashing))
            {
                byte[] result = tdes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
                return Convert.ToBase64String(result);
            }
        }

        public static string Decrypt(string cipherString, string key, bool useHashing)
        {
            byte[] data = Convert.FromBase64String(cipherString);
            using (var tdes = CreateAlgorithm(key, useHashing))
            {
                byte[] result = tdes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length);
                return Encoding.UTF8.GetString(result);
            }
        }

        /// <summary>
        /// Lower-case hex of the MD5 of the text's UTF-8 bytes.
        /// </summary>
        public static string GetMd5Hash(MD5 md5Hash, string input)
        {
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
            var builder = new StringBuilder();
            foreach (byte b in data)
            {
                builder.Append(b.ToString("x2"));
            }
            return builder.ToString();
        }

        // The key is the MD5 of the text when hashing is on, else the text's bytes (16 or 24 of them).
        static TripleDES CreateAlgorithm(string key, bool useHashing)
        {
            byte[] keyArray;
            if (useHashing)
            {
                using (var md5 = MD5.Create())
                {
                    keyArray = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
                }
            }
            else
            {
                keyArray = Encoding.UTF8.GetBytes(key);
            }
            var tdes = TripleDES.Create();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;
            return tdes;
        }
    }
}
