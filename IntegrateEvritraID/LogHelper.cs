namespace Privilge.IntegrateEvritraID
{
    using System;
    using System.IO;

    /// <summary>
    /// Appends time-stamped lines to Privilege.log beside the program.
    /// </summary>
    public static class LogHelper
    {
        private static readonly object fileLock = new object();

        public static readonly string LogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Privilege.log");

        public static void Info(string message)
        {
            lock (fileLock)
            {
                File.AppendAllText(LogPath, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}{2}", DateTime.Now, message, Environment.NewLine));
            }
        }
    }
}
