namespace Privilge.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using Tvsu.FileDownloader;
    using Tvt.ConnectionSettings;
    using Tvt.FileDownloader;
    using Xunit;

    public class HttpsDownloadTests
    {
        private static readonly byte[] Body = Enumerable.Range(0, 20000).Select(i => (byte)(i * 7)).ToArray();

        private static void Serve(HttpListenerContext context, bool honourRange)
        {
            string range = context.Request.Headers["Range"];
            int from = range == null ? 0 : int.Parse(range.Substring(6).TrimEnd('-'));
            if (!honourRange || from == 0)
            {
                from = 0;
            }
            else
            {
                context.Response.StatusCode = 206;
                context.Response.AddHeader("Content-Range", "bytes " + from + "-" + (Body.Length - 1) + "/" + Body.Length);
            }
            context.Response.AddHeader("X-Test", "yes");
            context.Response.ContentLength64 = Body.Length - from;
            context.Response.OutputStream.Write(Body, from, Body.Length - from);
        }

        private static HttpsDownload Direct()
        {
            return new HttpsDownload(new ConnectionSettingsBean { ConnectionType = CONNECTION_TYPE.DIRECT }) { retryWaitTime = 0 };
        }

        private static FileDownloadInfo Info(string url)
        {
            FileDownloadInfo info = new FileDownloadInfo { TempFilePath = Path.GetTempFileName() };
            info.Bean.ServerPath = url;
            return info;
        }

        [Fact]
        public void WholeDownloadWritesServedBytesAndReadsHeaders()
        {
            using (TestServer server = new TestServer(c => Serve(c, true)))
            {
                HttpsDownload download = Direct();
                FileDownloadInfo info = Info(server.Url + "file.bin");
                List<long> sizes = new List<long>();
                download.StartDownload(info, sizes.Add);
                Assert.Equal(FileDownloadStatus.Completed, info.DlStatus);
                Assert.Equal(Body, File.ReadAllBytes(info.TempFilePath));
                Assert.Equal(Body.Length, sizes.Last());
                Assert.Equal("yes", download.GetResponseHeader("X-Test"));
            }
        }

        [Fact]
        public void ResumeSendsRangeAndAppends()
        {
            string range = null;
            using (TestServer server = new TestServer(c => { range = c.Request.Headers["Range"]; Serve(c, true); }))
            {
                FileDownloadInfo info = Info(server.Url);
                File.WriteAllBytes(info.TempFilePath, Body.Take(5000).ToArray());
                info.DownloadSize = 5000;
                Direct().StartDownload(info, null);
                Assert.Equal("bytes=5000-", range);
                Assert.Equal(Body, File.ReadAllBytes(info.TempFilePath));
            }
        }

        [Fact]
        public void FullReplyToRangeStartsOver()
        {
            using (TestServer server = new TestServer(c => Serve(c, false)))
            {
                FileDownloadInfo info = Info(server.Url);
                File.WriteAllBytes(info.TempFilePath, new byte[6000]);
                info.DownloadSize = 6000;
                List<long> sizes = new List<long>();
                Direct().StartDownload(info, sizes.Add);
                Assert.Equal(-999, sizes[0]);
                Assert.Equal(Body, File.ReadAllBytes(info.TempFilePath));
                Assert.Equal(FileDownloadStatus.Completed, info.DlStatus);
            }
        }

        [Fact]
        public void OkoReportsPercentagesWithTaskIndex()
        {
            using (TestServer server = new TestServer(c => Serve(c, true)))
            {
                FileDownloadInfo info = Info(server.Url);
                info.TotalSize = Body.Length;
                List<DOWNLOAD_MSG_INFO> reports = new List<DOWNLOAD_MSG_INFO>();
                Direct().OKOStartDownload(info, (msg, index) => { Assert.Equal(7u, index); reports.Add(msg); }, 7);
                Assert.Equal(FileDownloadStatus.Completed, info.DlStatus);
                Assert.Equal(100u, reports.Last().iPercentage);
                Assert.True(reports.Select(r => r.iPercentage).SequenceEqual(reports.Select(r => r.iPercentage).OrderBy(p => p)));
            }
        }

        [Fact]
        public void CancelStopsWithSizeMatchingFile()
        {
            using (TestServer server = new TestServer(c => Serve(c, true)))
            {
                HttpsDownload download = Direct();
                download.BlockSize = 1000;
                FileDownloadInfo info = Info(server.Url);
                download.StartDownload(info, size => { if (size >= 3000) download.Cancel(); });
                Assert.Equal(FileDownloadStatus.Cancelled, info.DlStatus);
                Assert.True(info.DownloadSize < Body.Length);
                Assert.Equal(info.DownloadSize, new FileInfo(info.TempFilePath).Length);
            }
        }

        [Theory]
        [InlineData(404)]
        [InlineData(500)]
        public void ErrorStatusFailsAfterRetries(int status)
        {
            using (TestServer server = new TestServer(c => c.Response.StatusCode = status))
            {
                HttpsDownload download = Direct();
                FileDownloadInfo info = Info(server.Url);
                download.StartDownload(info, null);
                Assert.Equal(FileDownloadStatus.Failed, info.DlStatus);
                Assert.Equal(download.retryLimit + 1, server.Requests);
            }
        }

        [Fact]
        public void UnusableProxySettingsThrowConnectException()
        {
            ConnectionSettingsBean socks = new ConnectionSettingsBean { ConnectionType = CONNECTION_TYPE.SOCKS_PROXY };
            ConnectionSettingsBean noUser = new ConnectionSettingsBean { ConnectionType = CONNECTION_TYPE.HTTP_PROXY, HostAddress = "http://127.0.0.1:1", NeedsAuthentication = true };
            foreach (ConnectionSettingsBean bean in new[] { socks, noUser })
            {
                FileDownloadInfo info = Info("http://127.0.0.1:1/");
                Assert.Throws<ConnectException>(() => new HttpsDownload(bean).StartDownload(info, null));
                Assert.Equal(FileDownloadStatus.Failed, info.DlStatus);
            }
        }
    }
}
