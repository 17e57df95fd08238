/*
 * Moves text between character encodings and decodes Base64 that may lack its trailing padding;
 * the two static methods share no state.
 */
using System;
using System.Text;

namespace Elsalin.Utils {
    /// <summary>
    /// 编码转换类
    /// </summary>
    /// <example>
    /// 采集的数据源为GB2312编码,写入到utf8编码的数据库中,必须进行转换,否则乱码
    /// EncodingTransfer.TransferEncoding(gatherValue, Encoding.GetEncoding("GB2312"), Encoding.UTF8)
    /// </example>
    public class EncodingTransfer {
        /// <summary>
        /// 编码转换
        /// </summary>
        /// <param name="fromText">源编码的文本</param>
        /// <param name="fromEncoding">源编码格式</param>
        /// <param name="toEncoding">要编码的格式</param>
        /// <returns>按toEncoding 编码后的字符创</returns>
        public static string TransferEncoding(string fromText, Encoding fromEncoding, Encoding toEncoding) {
            // The text is encoded with the source encoding, re-encoded into the target encoding
            // and decoded back into a string. Characters either encoding cannot represent are
            // replaced by that encoding's fallback, so the result can differ from fromText.
            byte[] bytesFrom = fromEncoding.GetBytes(fromText);
            byte[] bytesTo = Encoding.Convert(fromEncoding, toEncoding, bytesFrom);
            char[] charTo = new char[toEncoding.GetCharCount(bytesTo, 0, bytesTo.Length)];
            toEncoding.GetChars(bytesTo, 0, bytesTo.Length, charTo, 0);
            return new string(charTo);
        }
        /// <summary>
        /// Base64字符串转字节对象
        /// </summary>
        /// <remarks>补充字符串长度至4的倍数</remarks>
        public static byte[] FromBase64String(string base64String) {
            int mod4 = base64String.Length % 4;
            string[] postfix = { "", "=", "==", "===", "" };
            // Index 4 - mod4 picks the padding: length 6 appends "==", length 7 appends "=", and a
            // multiple of 4 uses the final empty entry. Length 5 appends "===", which
            // Convert.FromBase64String rejects with FormatException.
            base64String += postfix[4 - mod4];
            return Convert.FromBase64String(base64String);
        }

    }
}
