using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ProcessMonitor;
namespace MonitorHost {
    internal class MonitorService : System.ServiceProcess.ServiceBase {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 服务停止时置位，监控线程随之结束
        /// </summary>
        private readonly ManualResetEvent stopEvent = new ManualResetEvent(false);

public MonitorService() {
            this.components = null;
            this.InitializeComponent();
        }

/// <summary>
/// Only starts threads and returns, so the service controller is not kept waiting by the endless
/// checks.
/// </summary>
protected override void OnStart(string[] args) {
            stopEvent.Reset();
            try {
                Common.WriteMsg(string.Format("{0}:「「「「「「「「「「「「「「「「「「「进程开启监控START」」」」「「」」」」」」」「「」」」「「」", DateTime.Now), "ProcessOneLogs");
                List<Task> taskList = Common.GetTasks();
                foreach (Task t in taskList)
                {
                    // Only tasks with IsActive exactly 1 get a thread. Each active task gets its
                    // own.
                    if (t.IsActive == 1)
                    {
                        Thread tMon = new Thread(new ParameterizedThreadStart(Monitoring));
                        // The thread name is the task name, so threads can be told apart while
                        // debugging.
                        tMon.Name = t.TaskName;
                        tMon.Start(t);
                    }
                }
            }
            catch (Exception e) {
                Common.WriteMsg(string.Format("{0}监控启动异常，原因：{1}", DateTime.Now, e.Message), "ProcessExceptionLogs");
            }            
        }
        /// <summary>
       /// 监控方法
       /// </summary>
        /// <param name="o"></param>
private void Monitoring(object o) {
Task t = (Task)o;
            Common.WriteMsg(
                string.Format("{0}-{1}:「「「「「「「「「「「「「「「「「「「线程开启START」」」」「「」」」」」」」「「」」」「「」", t.ProcessName,DateTime.Now),"ProcessOneLogs");
            while (!stopEvent.WaitOne(0)) {
                try {
                    if (t.ProcessType == 1) { //监控服务
                        if (Elsalin.Utils.WindowsFuncWrapper.WindowServiceHelper.ServiceIsExisted(t.ProcessName)) {//存在
                            if (Elsalin.Utils.WindowsFuncWrapper.WindowServiceHelper.ServiceIsRunning(t.ProcessName)) {//在运行状态
                                // The process name comes from the path, e.g. "C:\svc\agent.exe"
                                // gives "agent". A file name without a dot makes Substring throw,
                                // which lands in the five-minute retry below.
                                FileInfo fInfo = new FileInfo(t.ProcessPath);
                                //Process.GetProcessesByName()方法的参数只能是进程名，不需要添加.exe扩展名
                                Process[] tempP = Process.GetProcessesByName(fInfo.Name.Substring(0, fInfo.Name.LastIndexOf('.')));
                                // When several processes share the name, only the first is
                                // measured.
                                if (tempP.Length > 0) {
                                    // PrivateMemorySize64 is in bytes and ConditionsValue in KB,
                                    // e.g. "102400" sets the limit at 104,857,600 bytes.
                                    if (t.Conditions == 1 && tempP[0].PrivateMemorySize64 > Elsalin.Utils.ConvertHelper.GetLong(t.ConditionsValue) * 1024) { //关闭重启  
                                        switch (t.Method) {
                                            case 0:
                                                // The start is issued straight after the stop.
                                                Elsalin.Utils.WindowsFuncWrapper.WindowServiceHelper.StopService(t.ProcessName);
                                                Elsalin.Utils.WindowsFuncWrapper.WindowServiceHelper.StartService(t.ProcessName);
                                                break;
                                            case 1:
                                                // -t 0 reboots with no delay. Method 2 adds -f so
                                                // open programs are closed without asking.
                                                Elsalin.Utils.WindowsFuncWrapper.ProcessManager.ExeDOS("shutdown -r -t 0");
                                                break;
                                            case 2:
                                                Elsalin.Utils.WindowsFuncWrapper.ProcessManager.ExeDOS("shutdown -f -r -t 0");
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                }
                                foreach (Process p in tempP) {
                                    p.Dispose();
                                }
                            }
                            else { //非运行状态，启动            
                                // A stopped service is started whatever Method says.
                                Elsalin.Utils.WindowsFuncWrapper.WindowServiceHelper.StartService(t.ProcessName);
                            }
                        }
                        else { //不存在，安装并启动
                            // A missing service is installed from ProcessPath whatever Method
                            // says.
                            Elsalin.Utils.WindowsFuncWrapper.WindowServiceHelper.InstallService(null, t.ProcessPath, t.ProcessName);
                        }
                    }
                    else { //监控进程
                        // Process names are matched without the .exe extension.
                        Process[] tpArray = Process.GetProcessesByName(t.ProcessName);
                        if (tpArray.Length > 0)
                        {//进程存在
                            if (t.Conditions == 1 && tpArray[0].PrivateMemorySize64 > Elsalin.Utils.ConvertHelper.GetLong(t.ConditionsValue) * 1024) //关闭重启
                            {
                                switch (t.Method)
                                {
                                    case 0:
                                        // Kills and relaunches at once. No wait for the old
                                        // process to exit.
                                        tpArray[0].Kill();
                                        Elsalin.Utils.WindowsFuncWrapper.ProcessClientHelper.ProcessAsUser.Launch(t.ProcessPath);
                                        break;
                                    case 1:
                                        Elsalin.Utils.WindowsFuncWrapper.ProcessManager.ExeDOS("shutdown -r -t 0");
                                        break;
                                    case 2:
                                        Elsalin.Utils.WindowsFuncWrapper.ProcessManager.ExeDOS("shutdown -f -r -t 0");
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        else
                        {// 进程不存在
                            // No condition is checked here. The Method action runs on every pass
                            // while the process is absent.
                            switch (t.Method)
                            {
                                case 0:                                    
                                    Elsalin.Utils.WindowsFuncWrapper.ProcessClientHelper.ProcessAsUser.Launch(t.ProcessPath);
                                    break;
                                case 1:
                                    Elsalin.Utils.WindowsFuncWrapper.ProcessManager.ExeDOS("shutdown -r -t 0");
                                    break;
                                case 2:
                                    Elsalin.Utils.WindowsFuncWrapper.ProcessManager.ExeDOS("shutdown -f -r -t 0");
                                    break;
                                default:
                                    break;
                            }
                        }
                        foreach (Process p in tpArray) {
                            p.Dispose();
                        }
                    }
                    Common.WriteMsg(
                        string.Format("{0}-{1}:监控完成「「「「「「「「「「「「「「「「「「线程暂停END」」」「「」」」」」」「「」」」「「」」", t.ProcessName,DateTime.Now),"ProcessOneLogs");
                    // Timer is in seconds, e.g. 10 waits 10,000 ms between passes; a stop ends the
                    // wait at once.
                    stopEvent.WaitOne(t.Timer * 1000);
                }
                catch (Exception e) {
                    Common.WriteMsg(
                        string.Format("{0}-{1}:线程异常，原因：{2}「「「「「「「「「「「「「「「「「「线程异常URGENT」」」「「」」」」」」「「」」」「「」」", t.ProcessName,DateTime.Now,e.Message),"ProcessOneLogs");                    
                    // After any failure the thread waits 300,000 ms (five minutes) instead of
                    // Timer, then retries the whole pass, unless the service stops first.
                    stopEvent.WaitOne(300000);
                }
            }
             
        }

/// <summary>
/// Writes a log line and tells the monitoring threads to stop; each ends after its current pass.
/// </summary>
protected override void OnStop() {
            stopEvent.Set();
            Common.WriteMsg(
                string.Format("{0}:).(.).(.).(.).(.).(.).(.).(.).(.).(.).(.).(.).(.).(.)进程监控服务终止.(.).(.).(.).(.).(.).(.).(.).(.).(.).(.).(.).(.).(, END", DateTime.Now),"ProcessOneLogs");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "MonitorService";
        }

    }
}
