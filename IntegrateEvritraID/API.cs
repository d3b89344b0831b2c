namespace Privilge.IntegrateEvritraID
{
    using Microsoft.Win32;
    using System;
    using System.Diagnostics;
    using System.IO;

    public static class API
    {
        public static string GetAppInstallPath(string appId)
        {
            object path = Registry.GetValue(string.Format(@"HKEY_LOCAL_MACHINE\SOFTWARE\Evritra\{0}", appId), "EvritraInstallPath", null);
            return path == null ? string.Empty : path.ToString();
        }

        /// <summary>
        /// Starts a task program with the id, the task id and the window handle that it reports
        /// its result to, as a WM_APP message.
        /// </summary>
        public static Process ExecuteTask(string installPath, string exeFile, string id, string taskId, IntPtr hwnd)
        {
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(installPath, exeFile), string.Format("\"{0}\" \"{1}\" {2}", id, taskId, hwnd.ToInt64()));
            info.WorkingDirectory = installPath;
            info.UseShellExecute = false;
            LogHelper.Info("ExecuteTask: " + info.FileName + " " + info.Arguments);
            return Process.Start(info);
        }
    }
}
