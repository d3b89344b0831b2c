/*
 * Runs tasks that page script asks for. Each one either opens the forum in Internet Explorer or
 * starts an installed application.
 */
namespace Privilge.App
{
    using Privilge.IntegrateEvritraID;
    using Microsoft.Win32;
    using System.Diagnostics;

    internal class DoTask
    {
        public static void OpenForum(string taskID)
        {
            // Appends the session's St value and an app id to the forum address as query
            // parameters.
            Process.Start("iexplore.exe", string.Format("{0}?st={1}{2}", "http://forum.example", Session.Instance.St, "&appid=3"));
            // Reports completion for the forum task right away, because nothing here waits on the
            // browser process.
            MainWindow.Instance.ReturnExecuteTaskResult(taskID);
        }

        public static void MachineTestAndGbgDetc(string appId, string exefile, string Id, string taskId)
        {
            Registry.GetValue(string.Format(@"HKEY_LOCAL_MACHINE\SOFTWARE\Evritra\{0}", appId), "EvritraInstallPath", null);
            // Hands the install path, executable, ids and the main window handle to
            // API.ExecuteTask.
            API.ExecuteTask(API.GetAppInstallPath(appId), exefile, Id, taskId, MainWindow.Instance.wpfHwnd);
        }
    }
}
