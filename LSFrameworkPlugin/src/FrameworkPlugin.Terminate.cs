using System;

namespace DortaLor
{
    public partial class FrameworkPlugin
    {
        /// <summary>
        /// Ends the editor with the exit code (the unattended build reports its result so).
        /// </summary>
        public void Terminate(int exitCode)
        {
            System.Windows.Application application = System.Windows.Application.Current;
            if (application != null)
                application.Shutdown(exitCode);
            else
                Environment.Exit(exitCode);
        }
    }
}
