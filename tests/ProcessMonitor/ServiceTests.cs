/*
 * Runs the ProcessMonitor service end to end. ServiceHost copies the executable and its libraries
 * into a temp folder, writes a task file there, and runs the copy under mono-service. The stubs
 * folder goes first on PATH, so cmd.exe calls reach a stub that writes each command to
 * CMD_EXE_LOG. The watched program is a copy of sleep under a unique name, so it can be found by
 * process name. Tests poll logs, the cmd log and the watched pids through WaitFor. Dispose kills
 * the service and every watched copy, then deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ProcessMonitor;
using Xunit;

namespace Tests.ProcessMonitor
{
    /// <summary>
    /// Runs ProcessMonitor.exe -service under mono-service from a folder of its own, with stubs/ first
    /// on PATH, and stops it by its pid.
    /// </summary>
    public sealed class ServiceHost : IDisposable
    {
        /// <summary>
        /// Public, so tests can build script paths inside it.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "pms-" + Guid.NewGuid().ToString("N"));
        public readonly string Watched;
        private Process service;

        public ServiceHost()
        {
            Directory.CreateDirectory(Dir);
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string file in new[] { "ProcessMonitor.exe", "Elsalin.Utils.dll", "IrisSkin2.dll" })
            {
                // The service runs from this folder, so its logs and task file appear here for Log
                // to read.
                File.Copy(Path.Combine(bin, file), Path.Combine(Dir, file));
            }
            // The watched program: a copy of sleep under a name of its own, started through a script.
            Watched = "pm" + Guid.NewGuid().ToString("N").Substring(0, 8);
            File.Copy("/bin/sleep", Path.Combine(Dir, Watched));
            // exec replaces the shell with the renamed copy, so the process found by name is the
            // copy itself, and it sleeps 600 seconds unless killed.
            File.WriteAllText(Path.Combine(Dir, Watched + ".sh"), "#!/bin/sh\nexec \"$(dirname \"$0\")/" + Watched + "\" 600\n");
            // Both the copy and the script need execute permission before the service can launch
            // them.
            Run("chmod", "+x " + Path.Combine(Dir, Watched) + " " + Path.Combine(Dir, Watched + ".sh"));
        }

        public string Log(string name)
        {
            string path = Path.Combine(Dir, name);
            // A missing log reads as "", so Contains checks simply keep failing until the file
            // appears.
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        public int[] WatchedPids()
        {
            return Process.GetProcessesByName(Watched).Select(p => p.Id).ToArray();
        }

        public void Start(List<Task> tasks)
        {
            string old = Common.TaskFilePath;
            // The static path points at Dir only long enough to write the service's TaskFile.dat,
            // and is then put back for the rest of the test process.
            Common.TaskFilePath = Path.Combine(Dir, "TaskFile.dat");
            Common.SaveTask(tasks);
            Common.TaskFilePath = old;

            string stubs = FindStubs();
            ProcessStartInfo info = new ProcessStartInfo("mono-service",
                "--no-daemon -l:" + Path.Combine(Dir, "service.lock") + " -d:" + Dir + " " + Path.Combine(Dir, "ProcessMonitor.exe") + " -service");
            info.UseShellExecute = false;
            info.EnvironmentVariables["PATH"] = stubs + ":" + Environment.GetEnvironmentVariable("PATH");
            info.EnvironmentVariables["CMD_EXE_LOG"] = Path.Combine(Dir, "cmd.log");
            service = Process.Start(info);
        }

        /// <summary>
        /// SIGTERM makes mono-service call OnStop, which ends the monitoring threads and so the process.
        /// </summary>
        public void Stop()
        {
            // Returns when kill returns, not when the service has exited; callers poll Exited.
            Run("kill", service.Id.ToString());
        }

        public bool Exited
        {
            get { return service.HasExited; }
        }

        public static bool WaitFor(Func<bool> condition, int seconds)
        {
            // Checks every 250 ms, seconds * 4 times, then once more. For example, 20 seconds
            // gives 80 checks plus a final one, and false comes back instead of an exception.
            for (int i = 0; i < seconds * 4; i++)
            {
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(250);
            }
            return condition();
        }

        public void Dispose()
        {
            if (service != null && !service.HasExited)
            {
                // The service may already have exited after Stop.
                service.Kill();
            }
            // Relaunched copies can outlive the service, so every process with the watched name is
            // killed.
            foreach (Process p in Process.GetProcessesByName(Watched))
            {
                p.Kill();
            }
            Directory.Delete(Dir, true);
        }

        private static void Run(string file, string args)
        {
            // Waits, so chmod has finished before the script is used.
            Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false }).WaitForExit();
        }

        internal static string FindStubs()
        {
            DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Looks for stubs/cmd.exe itself, the stub that PATH must reach first.
            while (!File.Exists(Path.Combine(d.FullName, "stubs", "cmd.exe")))
            {
                d = d.Parent;
            }
            return Path.Combine(d.FullName, "stubs");
        }
    }

    public class ServiceTests
    {
        private static Task Watch(int id, string name, string path, int method, int conditions = 0, string limitKB = "0", int processType = 0)
        {
            // Each task is active with Timer 1. limitKB becomes ConditionsValue, and processType 1
            // is what the service watch test uses.
            return new Task { TaskID = id, TaskName = "t" + id, ProcessType = processType, ProcessName = name, ProcessPath = path,
                Conditions = conditions, ConditionsValue = limitKB, Method = method, Timer = 1, IsActive = 1 };
        }

        [Fact]
        public void Service_StartsOneThreadPerActiveTaskAndLogs()
        {
            using (ServiceHost host = new ServiceHost())
            {
                // A name that must never show up in the log, because the task is inactive.
                Task inactive = Watch(2, "pmnever", "/nonexistent", 1);
                inactive.IsActive = 0;
                host.Start(new List<Task> { Watch(1, host.Watched, Path.Combine(host.Dir, host.Watched + ".sh"), 0), inactive });
                // The watched name followed by a hyphen in the log shows that the active task's
                // thread has run.
                Assert.True(ServiceHost.WaitFor(() => host.Log("ProcessOneLogs.log").Contains(host.Watched + "-"), 20));
                string log = host.Log("ProcessOneLogs.log");
                Assert.Contains("进程开启监控START", log);
                Assert.DoesNotContain("pmnever", log);
                // No command reached the stub, so the cmd log is empty or absent.
                Assert.Equal("", host.Log("cmd.log"));
            }
        }

        [Fact]
        public void ProcessWatch_RelaunchesKilledAndOversizedProgramsAndSendsRebootToCmd()
        {
            using (ServiceHost host = new ServiceHost())
            {
                string script = Path.Combine(host.Dir, host.Watched + ".sh");
                // Task 2 uses method 1 on a program that cannot start, and its pass is expected to
                // send shutdown -r -t 0 through the stub.
                host.Start(new List<Task> { Watch(1, host.Watched, script, 0), Watch(2, "pmmissing", "/nonexistent", 1) });
                Assert.True(ServiceHost.WaitFor(() => host.WatchedPids().Length == 1, 20));
                int first = host.WatchedPids()[0];
                Process.GetProcessById(first).Kill();
                // A pid other than the killed one shows the script was relaunched within 5
                // seconds.
                Assert.True(ServiceHost.WaitFor(() => host.WatchedPids().Any(p => p != first), 5));
                Assert.True(ServiceHost.WaitFor(() => host.Log("cmd.log").Contains("shutdown -r -t 0"), 5));
            }
            using (ServiceHost host = new ServiceHost())
            {
                // sleep's private memory is far above 1 KB, so every pass kills and relaunches it.
                host.Start(new List<Task> { Watch(1, host.Watched, Path.Combine(host.Dir, host.Watched + ".sh"), 0, 1, "1") });
                Assert.True(ServiceHost.WaitFor(() => host.WatchedPids().Length > 0, 20));
                int first = host.WatchedPids()[0];
                // The first pid gone and another present shows one kill-and-relaunch cycle.
                Assert.True(ServiceHost.WaitFor(() => !host.WatchedPids().Contains(first) && host.WatchedPids().Length > 0, 10));
            }
        }

        [Fact]
        public void ExeDOS_ReturnsOnceCmdHasRunTheCommand()
        {
            string log = Path.GetTempFileName();
            string path = Environment.GetEnvironmentVariable("PATH");
            // ExeDOS runs inside the test process, so that process's own environment is changed.
            // It is restored in finally because these variables are process-wide.
            Environment.SetEnvironmentVariable("PATH", ServiceHost.FindStubs() + ":" + path);
            Environment.SetEnvironmentVariable("CMD_EXE_LOG", log);
            try
            {
                Elsalin.Utils.WindowsFuncWrapper.ProcessManager.ExeDOS("shutdown -r -t 0");
                // The stub writes the command followed by a newline.
                Assert.Equal("shutdown -r -t 0\n", File.ReadAllText(log));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Environment.SetEnvironmentVariable("CMD_EXE_LOG", null);
                File.Delete(log);
            }
        }

        [Fact]
        public void ServiceWatch_ReachesServiceManager()
        {
            using (ServiceHost host = new ServiceHost())
            {
                // processType 1 makes this a service watch rather than a program watch.
                host.Start(new List<Task> { Watch(1, "pmsvc", "/nonexistent/pmsvc.exe", 0, 0, "0", 1) });
                // Mono's ServiceController has no service manager on Linux: the pass fails into the retry.
                Assert.True(ServiceHost.WaitFor(() => host.Log("ProcessOneLogs.log").Contains("线程异常"), 20));
                Assert.Contains(":线程异常，原因：The method or operation is not implemented.", host.Log("ProcessOneLogs.log"));
            }
        }

        [Fact]
        public void ServiceStop_Logs()
        {
            using (ServiceHost host = new ServiceHost())
            {
                host.Start(new List<Task> { Watch(1, host.Watched, Path.Combine(host.Dir, host.Watched + ".sh"), 0) });
                Assert.True(ServiceHost.WaitFor(() => host.WatchedPids().Length == 1, 20));
                host.Stop();
                // Waits for the stop line in the log.
                Assert.True(ServiceHost.WaitFor(() => host.Log("ProcessOneLogs.log").Contains("进程监控服务终止"), 10));
                // the monitoring threads end with the service, and nothing is relaunched after it
                Assert.True(ServiceHost.WaitFor(() => host.Exited, 10));
                // The watched program is still running after the service exits. Killing it and
                // waiting 3 seconds shows that nothing relaunches it.
                Process.GetProcessById(host.WatchedPids()[0]).Kill();
                Thread.Sleep(3000);
                Assert.Empty(host.WatchedPids());
            }
        }
    }
}
