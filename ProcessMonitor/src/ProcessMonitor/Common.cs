using System.Collections.Generic;
using System.IO;
using Elsalin.Utils;

namespace ProcessMonitor
{
    public class Common
    {
        /// <summary>
        /// Resolves to the folder of ProcessMonitor.exe itself, so the window and the service read
        /// the same file, whichever host started the program.
        /// </summary>
        public static string TaskFilePath = Path.GetDirectoryName(typeof(Common).Assembly.Location) + "/TaskFile.dat";

        /// <summary>
        /// 日志写入锁，监控线程共用
        /// </summary>
        private static readonly object writeLock = new object();

        /// <summary>
        /// 获得所有任务对象列表
        /// </summary>
        /// <returns></returns>        
        public static List<Task> GetTasks()
        {
            if (!File.Exists(TaskFilePath))
            {
                return new List<Task>();
            }
            return XmlHelper.XmlToObjList<Task>(File.ReadAllText(TaskFilePath), "Tasks", "Task");
        }

        /// <summary>
        /// 保存任务对象列表到文件
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool SaveTask(List<Task> t)
        {
            return XmlHelper.SaveListToXml<Task>(t, "Tasks", "Task", TaskFilePath);
        }

        /// <summary>
        /// 追加一行日志到TaskFile.dat旁的filename.log
        /// </summary>
        public static void WriteMsg(string msg, string filename)
        {
            string logPath = Path.Combine(Path.GetDirectoryName(TaskFilePath), filename + ".log");
            lock (writeLock)
            {
                File.AppendAllText(logPath, msg + System.Environment.NewLine);
            }
        }
    }
}
