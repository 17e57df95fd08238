namespace Launcher {
    /// <summary>
    /// Entry point of Launcher. args holds the command-line arguments.
    /// </summary>
    internal static class Program {
        internal static void Main(string[] args) {
            // -service runs the monitor under the service host; no argument opens the window.
            if (args.Length > 0 && args[0] == "-service") {
                System.ServiceProcess.ServiceBase.Run(new MonitorHost.MonitorService());
            }
            else {
                System.Windows.Forms.Application.EnableVisualStyles();
                System.Windows.Forms.Application.Run(new ProcessMonitor.WindowsForm());
            }
        }
    }
}
