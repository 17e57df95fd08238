namespace Launcher {
    /// <summary>
    /// Entry point of Launcher. args holds the command-line arguments.
    /// </summary>
    internal static class Program {
        internal static void Main(string[] args) {
        }
    }
}
