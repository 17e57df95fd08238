/*
 * Runs a command line through a hidden cmd.exe and checks whether any process with a given name
 * exists.
 */
using System.Diagnostics;

namespace Elsalin.Utils.WindowsFuncWrapper
{
    public class ProcessManager
    {
        public static void ExeDOS(string orderword)
        {
            Process proc = new Process();
            proc.StartInfo.FileName = "cmd.exe";          //命令行程序
            proc.StartInfo.UseShellExecute = false;       //是否使用操作系统shell启动
            proc.StartInfo.RedirectStandardInput = true;  //接受来自调用程序的输入信息
            proc.StartInfo.RedirectStandardOutput = true; //由调用程序获取输出信息
            proc.StartInfo.RedirectStandardError = true;  //重定向标准错误输出
            proc.StartInfo.CreateNoWindow = true;         //不显示程序窗口
            proc.Start();                                 //启动程序
            // The command is sent as one line of redirected input. Closing the input lets cmd.exe
            // exit after it; its output is read until then, and the process is released.
            proc.StandardInput.WriteLine(orderword); //执行命令行        
            proc.StandardInput.Close();
            proc.BeginErrorReadLine();
            proc.StandardOutput.ReadToEnd();
            proc.WaitForExit();
            proc.Close();
        }

        public static bool IsProcess(string ProcessName)
        {
            // The name is given without the .exe extension; any match gives true.
            Process[] plist = System.Diagnostics.Process.GetProcessesByName(ProcessName);
            return plist.Length > 0 ? true : false;
        }
    }
}
