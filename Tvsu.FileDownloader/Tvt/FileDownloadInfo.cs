using System;

namespace Tvt.FileDownloader
{
	public enum DOWNLOADING_STATES
	{
		IDLE,
		DOWNLOADING
	}

	public enum FileDownloadStatus
	{
		Idle,
		/// <summary>
		/// The current attempt has not completed the file; the retry loop tries again.
		/// </summary>
		NeedRetryAgain,
		Completed,
		Cancelled,
		Failed
	}

	public enum DOWNLOAD_MSG_TYPE
	{
		MSG_REPORT
	}

	public struct DOWNLOAD_MSG_INFO
	{
		public DOWNLOAD_MSG_TYPE msg_type;
		/// <summary>
		/// Whole percent of TotalSize saved so far.
		/// </summary>
		public uint iPercentage;
	}

	/// <summary>
	/// Receives the number of bytes saved so far, or -999 when the server restarts the file from
	/// its first byte.
	/// </summary>
	public delegate void downloadingDelegate(long downloadSize);

	public delegate void okodownloadingDelegate(DOWNLOAD_MSG_INFO msgInfo, uint taskIndex);

	/// <summary>
	/// What is downloaded from where.
	/// </summary>
	public class FileDownloadBean
	{
		public string ServerPath { get; set; }
	}

	/// <summary>
	/// One file's download: its source, the temp file it is written to and how much of it is
	/// saved. DownloadSize is the offset the next attempt resumes from; TotalSize is 0 while the
	/// size is unknown.
	/// </summary>
	public class FileDownloadInfo
	{
		private DateTime beginTime;

		public FileDownloadInfo()
		{
			Bean = new FileDownloadBean();
			DlStatus = FileDownloadStatus.Idle;
		}

		public FileDownloadBean Bean { get; set; }

		public long DownloadSize { get; set; }

		public long TotalSize { get; set; }

		public string TempFilePath { get; set; }

		public FileDownloadStatus DlStatus { get; set; }

		/// <summary>
		/// Time from the start of the last attempt to the end of the download.
		/// </summary>
		public TimeSpan Elapsed { get; private set; }

		/// <summary>
		/// Starts an attempt: the file counts as needing another attempt until the attempt finds
		/// it complete.
		/// </summary>
		public void Begin()
		{
			beginTime = DateTime.Now;
			DlStatus = FileDownloadStatus.NeedRetryAgain;
		}

		public void End()
		{
			Elapsed = DateTime.Now - beginTime;
		}

		/// <summary>
		/// Ends as End does and sends the final percentage to the callback.
		/// </summary>
		public void OKOEnd(okodownloadingDelegate okodownDelegate, uint taskIndex)
		{
			End();
			if (okodownDelegate != null && TotalSize > 0)
			{
				DOWNLOAD_MSG_INFO msgInfo = new DOWNLOAD_MSG_INFO();
				msgInfo.msg_type = DOWNLOAD_MSG_TYPE.MSG_REPORT;
				msgInfo.iPercentage = (uint)(DownloadSize * 100 / TotalSize);
				okodownDelegate(msgInfo, taskIndex);
			}
		}
	}
}
