using System.Collections.Generic;
using System.Net;
using Tvt.ConnectionSettings;

namespace Tvt.FileDownloader
{
	/// <summary>
	/// What the network downloaders share: connection settings, request headers and options, the
	/// cancel flag, the retry settings and the rules that decide whether a file is complete.
	/// </summary>
	public abstract class NetWorkDownloadBase
	{
		// Header names that HttpWebRequest sets through properties.
		public const string ACCEPT = "Accept";
		public const string CONTENT_TYPE = "Content-Type";
		public const string CONTENT_LENGTH = "Content-Length";
		public const string USER_AGENT = "User-Agent";
		public const string HEAD_METHOD = "HEAD";

		/// <summary>
		/// Milliseconds in one second, the unit of retryWaitTime.
		/// </summary>
		protected const int SECOND = 1000;

		protected ConnectionSettingsBean connectionBean;

		protected Dictionary<string, string> requestHeaders = new Dictionary<string, string>();

		protected string method = "GET";

		protected bool cancel = false;

		/// <summary>
		/// HTTP status of the last response, or -1 when the host name could not be resolved.
		/// </summary>
		protected int responseStatus = 0;

		protected Logger logger;

		public string userAgent;

		/// <summary>
		/// Attempts that may be retried after the first one.
		/// </summary>
		public int retryLimit = 2;

		/// <summary>
		/// Seconds to wait before a retry.
		/// </summary>
		public int retryWaitTime = 5;

		protected NetWorkDownloadBase()
		{
			logger = new Logger(GetType().Name);
			AllowRedirect = true;
			BlockSize = 4096;
		}

		protected Logger Logger
		{
			get { return logger; }
		}

		public bool AllowRedirect { get; set; }

		public string Method
		{
			get { return method; }
			set { method = value; }
		}

		/// <summary>
		/// Bytes read from the response at a time.
		/// </summary>
		public int BlockSize { get; set; }

		/// <summary>
		/// A request this base holds for a download in progress; while it is set no other
		/// download starts.
		/// </summary>
		public WebRequest Request { get; protected set; }

		/// <summary>
		/// Sets a header for every later request, replacing one of the same name.
		/// </summary>
		public void AddRequestHeader(string key, string value)
		{
			requestHeaders[key] = value;
		}

		/// <summary>
		/// Whether Cancel was called; a cancelled download is marked Cancelled.
		/// </summary>
		protected bool IsCancel(FileDownloadInfo fileInfo)
		{
			if (cancel)
			{
				fileInfo.DlStatus = FileDownloadStatus.Cancelled;
			}
			return cancel;
		}

		/// <summary>
		/// Whether the file's size is known and all of it is saved; such a file is marked
		/// Completed.
		/// </summary>
		protected bool IsAlreadyDownload(FileDownloadInfo fileInfo)
		{
			if (fileInfo.TotalSize > 0 && fileInfo.DownloadSize >= fileInfo.TotalSize)
			{
				fileInfo.DlStatus = FileDownloadStatus.Completed;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Called once a response body was read to its end. A 200 or 206 response completes the
		/// file when all of TotalSize is saved; with TotalSize unknown, the body read is the whole
		/// file. Anything less, or another status, needs another attempt.
		/// </summary>
		protected void checkHttpsStatus(FileDownloadInfo fileInfo)
		{
			if (responseStatus == (int)HttpStatusCode.OK || responseStatus == (int)HttpStatusCode.PartialContent)
			{
				if (fileInfo.TotalSize <= 0)
				{
					fileInfo.TotalSize = fileInfo.DownloadSize;
				}
				if (fileInfo.DownloadSize >= fileInfo.TotalSize)
				{
					fileInfo.DlStatus = FileDownloadStatus.Completed;
					return;
				}
			}
			logger.Info("Download of " + fileInfo.Bean.ServerPath + " is not complete, status " + responseStatus + ", " + fileInfo.DownloadSize + " of " + fileInfo.TotalSize + " bytes");
			fileInfo.DlStatus = FileDownloadStatus.NeedRetryAgain;
		}
	}
}
