using System;
using Tvsu.FileDownloader;
using Tvt.ConnectionSettings;
using Tvt.FileDownloader;

namespace DownloadExample
{
	/// <summary>
	/// Downloads the URL given on the command line to a file, printing the bytes saved so far.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.WriteLine("usage: DownloadExample.exe URL FILE");
				return 2;
			}

			ConnectionSettingsBean bean = new ConnectionSettingsBean();
			bean.ConnectionType = CONNECTION_TYPE.DIRECT;
			HttpsDownload download = new HttpsDownload(bean);

			FileDownloadInfo fileInfo = new FileDownloadInfo();
			fileInfo.Bean.ServerPath = args[0];
			fileInfo.TempFilePath = args[1];
			try
			{
				download.StartDownload(fileInfo, size => Console.WriteLine("{0} bytes", size));
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}

			Console.WriteLine("{0}: {1} bytes in {2:0.0} s", fileInfo.DlStatus, fileInfo.DownloadSize, fileInfo.Elapsed.TotalSeconds);
			return fileInfo.DlStatus == FileDownloadStatus.Completed ? 0 : 1;
		}
	}
}
