/*
 * Installs, uninstalls, starts, stops and queries Windows services. Each operation first looks the
 * service up by exact service name among installed services, so a name that is not installed makes
 * the call do nothing or return false. Installation runs and commits the installers in an assembly
 * file, can append text to the service's registered command line, and then starts the service.
 * Starting and stopping poll the status once a second and throw if the target state is not reached
 * after sixty checks.
 */
using System;
using System.Collections;
using System.ServiceProcess;
using System.Configuration.Install;
using System.Threading;

namespace Elsalin.Utils.WindowsFuncWrapper
{
    public class WindowServiceHelper
    {
        public static void InstallService(IDictionary stateSaver, string filepath, string _ServiceName)
        {
            // Starts with no arguments, passes no installer command line and appends nothing to
            // the service's image path.
            InstallService(stateSaver, filepath, _ServiceName, null, null, String.Empty);
        }

        public static void InstallService(IDictionary stateSaver, string filepath, string _ServiceName, string[] args, string[] CommandLine, string installArgs)
        {
            try
            {
                // Install and Commit share this dictionary, so an empty Hashtable is created when
                // the caller passes none.
                if (stateSaver == null)
                    stateSaver = new Hashtable();

                ServiceController sc = new ServiceController(_ServiceName);

                if (!ServiceIsExisted(_ServiceName))
                {
                    AssemblyInstaller Installer = new AssemblyInstaller(filepath, CommandLine);
                    Installer.UseNewContext = true;
                    Installer.Path = filepath;
                    Installer.Install(stateSaver);
                    Installer.Commit(stateSaver);
                    Installer.Dispose();

                    // This runs only after a fresh install, once the service's registry key
                    // exists. The stored ImagePath gets the extra text after one space, so
                    // "svc.exe" with "-debug" becomes "svc.exe -debug". A service that was already
                    // installed keeps its path.
                    if (!string.IsNullOrEmpty(installArgs))//通过注册表设置服务启动参数
                    {
                        RegisterManager rm = new RegisterManager(@"system\CurrentControlSet\services\" + _ServiceName, RegisterManager.RegDomain.LocalMachine);
                        if (rm.IsSubKeyExist())
                        {
                            rm.RegeditKey = "ImagePath";
                            if (rm.IsRegeditKeyExist())
                            {
                                string val = (string)rm.ReadRegeditKey();
                                rm.WriteRegeditKey(val + " " + installArgs);
                            }
                        }
                    }

                    StartService(_ServiceName, args);
                }
                else
                {
                    // An existing service that is already running or starting is left alone; any
                    // other state leads to a start with the given arguments.
                    if (sc.Status != ServiceControllerStatus.Running
                        && sc.Status != ServiceControllerStatus.StartPending)
                    {
                        StartService(_ServiceName, args);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from install, commit, registry access or the start timeout all become a
                // new exception that carries only the prefixed message.
                throw new Exception("服务启动失败：" + ex.Message);
            }
        }

        public static void UnInstallService(string filepath, string _ServiceName)
        {
            try
            {
                if (ServiceIsExisted(_ServiceName))
                {
                    AssemblyInstaller Installer = new AssemblyInstaller();
                    Installer.UseNewContext = true;
                    Installer.Path = filepath;
                    Installer.Uninstall(null);
                    Installer.Dispose();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("unInstallServiceError\n" + ex.Message);
            }
        }

        public static void StartService(string _ServiceName)
        {
            StartService(_ServiceName, null);
        }

        public static void StartService(string _ServiceName, string[] args)
        {
            // Only a service that exists and is neither running nor start-pending is started;
            // otherwise the call returns at once.
            if (ServiceIsExisted(_ServiceName))
            {
                ServiceController sc = new ServiceController(_ServiceName);
                if (sc.Status != ServiceControllerStatus.Running
                    && sc.Status != ServiceControllerStatus.StartPending)
                {
                    if (args != null)
                        sc.Start(args);
                    else
                        sc.Start();

                    // ServiceController caches the status, so Refresh is needed on each pass. With
                    // a one-second sleep per pass, the wait ends at Running or throws on the
                    // sixtieth check, about a minute after Start.
                    for (int i = 0; i < 60; i++)
                    {
                        sc.Refresh();
                        Thread.Sleep(1000);
                        if (sc.Status == ServiceControllerStatus.Running)
                            break;
                        else if (i == 59)
                        {
                            throw new Exception("StartService_" + _ServiceName);
                        }
                    }
                }
            }
        }
        public static void StopService(string _ServiceName)
        {
            if (ServiceIsExisted(_ServiceName))
            {
                ServiceController sc = new ServiceController(_ServiceName);
                // Only a Running service is stopped; a paused or pending service is left alone,
                // and the call returns without waiting.
                if (sc.Status == ServiceControllerStatus.Running)
                {
                    sc.Stop();

                    for (int i = 0; i < 60; i++)
                    {
                        sc.Refresh();
                        Thread.Sleep(1000);
                        if (sc.Status == ServiceControllerStatus.Stopped)
                            break;
                        else if (i == 59)
                        {
                            throw new Exception("StopService");
                        }
                    }
                }
            }
        }

        public static bool ServiceIsExisted(string serviceName)
        {
            // The comparison is against ServiceName, not the display name, and is case-sensitive.
            ServiceController[] services = ServiceController.GetServices();

            foreach (ServiceController s in services)
            {
                if (s.ServiceName == serviceName)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool ServiceIsRunning(string serviceName)
        {
            if (ServiceIsExisted(serviceName))
            {
                ServiceController s = new ServiceController(serviceName);
                // The status is read once, so a service still in StartPending counts as not
                // running.
                return s.Status == ServiceControllerStatus.Running;
            }
            else
                return false;

        }
    }
}
