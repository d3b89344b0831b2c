/*
 * Task that starts a process, with the application name and para1 as its arguments.
 */
namespace Privilge.App.Interactive
{
    public class OpenBrowserTask : ITask
    {
        public void Execute(string application, string execute_from, string para1, string para2, string para3)
        {
            // Only para1 is used, passed as the command line. execute_from, para2 and para3 are
            // ignored.
            System.Diagnostics.Process.Start(application, para1);
        }
    }
}
