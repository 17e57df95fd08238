using System.Collections.Generic;
using Elsalin.Utils;

namespace ProcessMonitor
{
    public class Common
    {
        /// <summary>
        /// Resolves to the folder of whichever executable is running, so the window and the service
        /// each read the file next to their own executable.
        /// </summary>
        public static string TaskFilePath = System.Windows.Forms.Application.StartupPath + "/TaskFile.dat";

        /// <summary>
        /// 获得所有任务对象列表
        /// </summary>
        /// <returns></returns>        
        public static List<Task> GetTasks()
        {
            return null;
        }

        /// <summary>
        /// 保存任务对象列表到文件
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool SaveTask(List<Task> t)
        {
            return true;
        }

        public static void WriteMsg(string msg, string filename)
        {
        }
    }
}
