namespace Tvt.FileDownloader
{
	/// <summary>
	/// A downloader of one file at a time, resuming from FileDownloadInfo.DownloadSize.
	/// </summary>
	public interface IFileDownloadBase
	{
		void Init(FileDownloadInfo fileInfo);

		void StartDownload(FileDownloadInfo fileInfo, downloadingDelegate downDelegate);

		void OKOStartDownload(FileDownloadInfo fileInfo, okodownloadingDelegate okodownDelegate, uint taskIndex);

		void Cancel();

		string GetResponseHeader(string header);
	}
}
