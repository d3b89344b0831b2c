using System;
using System.Diagnostics;

namespace Tvt.FileDownloader
{
	/// <summary>
	/// Writes time-stamped log lines through System.Diagnostics.Trace, so they go to whichever
	/// listeners the program has attached.
	/// </summary>
	public class Logger
	{
		private readonly string name;

		public Logger(string name)
		{
			this.name = name;
		}

		public void Info(string msg)
		{
			Write("INFO", msg);
		}

		public void Info(string msg, Exception e)
		{
			Write("INFO", msg + Environment.NewLine + e);
		}

		public void Severe(string msg)
		{
			Write("SEVERE", msg);
		}

		private void Write(string level, string msg)
		{
			Trace.WriteLine(String.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}: {3}", DateTime.Now, level, name, msg));
		}
	}
}
