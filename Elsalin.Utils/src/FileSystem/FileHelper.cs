/*
 * File writes used by the site map builder.
 */
using System.IO;
using System.Text;

namespace Elsalin.Utils.FileSystem
{
    public class FileHelper
    {
        /// <summary>
        /// 写入文件：creates the file, or replaces what it held, with content in the given
        /// encoding.
        /// </summary>
        public static void UpdateFile(string content, string path, Encoding encoding)
        {
            File.WriteAllText(path, content, encoding);
        }
    }
}
