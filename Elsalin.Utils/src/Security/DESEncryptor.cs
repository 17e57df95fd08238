/*
 * DES encryption of short texts such as cookie values and URL tokens. The 8-byte key and IV come
 * from appSettings DESKey and DESIV; the cipher text travels as Base64.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Elsalin.Utils.Security
{
    public class DESEncryptor
    {
        /// <summary>
        /// 加密字符串，返回Base64
        /// </summary>
        public static string Encrypt(string source)
        {
            byte[] input = Encoding.UTF8.GetBytes(source);
            return Convert.ToBase64String(Transform(input, true));
        }

        /// <summary>
        /// 解密Base64字符串。Text that is not Base64 or not made with this key throws.
        /// </summary>
        public static string Decrypt(string source)
        {
            byte[] input = Convert.FromBase64String(source);
            return Encoding.UTF8.GetString(Transform(input, false));
        }

        private static byte[] Transform(byte[] input, bool encrypt)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            {
                des.Key = GetKeyBytes("DESKey");
                des.IV = GetKeyBytes("DESIV");
                ICryptoTransform transform = encrypt ? des.CreateEncryptor() : des.CreateDecryptor();
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Write))
                    {
                        cs.Write(input, 0, input.Length);
                        cs.FlushFinalBlock();
                    }
                    return ms.ToArray();
                }
            }
        }

        private static byte[] GetKeyBytes(string configKey)
        {
            string value = ConfigurationManager.AppSettings[configKey];
            if (value == null || Encoding.ASCII.GetByteCount(value) != 8)
            {
                throw new ApplicationException("请在配置文件的<appSettings>中配置8个字符的" + configKey);
            }
            return Encoding.ASCII.GetBytes(value);
        }
    }
}
