/*
 * Starts a program for the watching service, in the program's own folder.
 */
using System.Diagnostics;
using System.IO;

namespace Elsalin.Utils.WindowsFuncWrapper.ProcessClientHelper
{
    public class ProcessAsUser
    {
        /// <summary>
        /// 启动程序. Returns at once and does not wait for the program.
        /// </summary>
        public static bool Launch(string appPath)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(appPath);
            startInfo.UseShellExecute = false;
            startInfo.WorkingDirectory = Path.GetDirectoryName(Path.GetFullPath(appPath));
            using (Process process = Process.Start(startInfo))
            {
                return process != null;
            }
        }
    }
}
