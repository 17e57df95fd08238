/*
 * Starts a program for the watching service in a session of its own, apart from the service, in
 * the program's own folder. On Unix the program goes through setsid: a child that Mono started
 * itself is known to Mono only by its full path, so Process.GetProcessesByName would not find it.
 */
using System;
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
            ProcessStartInfo startInfo = Environment.OSVersion.Platform == PlatformID.Unix
                ? new ProcessStartInfo("setsid", "-f \"" + appPath + "\"")
                : new ProcessStartInfo(appPath);
            startInfo.UseShellExecute = false;
            startInfo.WorkingDirectory = Path.GetDirectoryName(Path.GetFullPath(appPath));
            using (Process process = Process.Start(startInfo))
            {
                return process != null;
            }
        }
    }
}
