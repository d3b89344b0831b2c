namespace Privilge.Tests
{
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Threading;
    using Privilge.App;
    using Privilge.App.Interactive;
    using Privilge.App.Model;
    using Privilge.IntegrateEvritraID;
    using Xunit;

    public class AppTests
    {
        private const string Tabs = "{\"metaData\":{\"result\":\"{0}\",\"lastupdate\":\"2026-01-02\",\"count\":\"2\"},\"tabs\":[" +
            "{\"index\":2,\"title\":\"game\",\"url\":\"http://h/a/game\",\"accept_Token\":\"yes\",\"accept_MachineInfo\":\"no\",\"parameter_Method\":\"parameter\"}," +
            "{\"index\":1,\"title\":\"discount\",\"url\":\"http://h/a/discount\",\"picture_Url\":\"http://h/1.png\",\"section\":\"s\"}]}";

        private static List<TagInfo> GetTagInfo(int status, string body, out string query)
        {
            string seen = null;
            using (TestServer server = new TestServer(c =>
            {
                seen = c.Request.Url.Query;
                c.Response.StatusCode = status;
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                c.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }))
            {
                // The constructor only works out the Windows ProgramData folder, which
                // GetTagInfo does not use.
                GetServerData data = (GetServerData)FormatterServices.GetUninitializedObject(typeof(GetServerData));
                List<TagInfo> tabs = null;
                data.OnGetTagInfoComplete += t => tabs = t;
                data.GetTagInfo(server.Url + "tab/list", "20XY", "pcmanager");
                query = seen;
                return tabs;
            }
        }

        [Fact]
        public void GetTagInfoRaisesTheTabsOfAPassReply()
        {
            string query;
            List<TagInfo> tabs = GetTagInfo(200, Tabs.Replace("{0}", "pass"), out query);
            Assert.Equal(2, tabs.Count);
            Assert.Equal("game", tabs[0].title);
            Assert.Equal(1, tabs[1].index);
            Assert.Equal("http://h/1.png", tabs[1].picture_Url);
            Assert.Contains("phoneModel=20XY", query);
            Assert.Contains("channel=pcmanager", query);
        }

        [Fact]
        public void GetTagInfoGivesNoTabsForAFailedOrErrorReply()
        {
            string query;
            Assert.Empty(GetTagInfo(200, Tabs.Replace("{0}", "fail"), out query));
            Assert.Empty(GetTagInfo(500, "oops", out query));
        }

        [Fact]
        public void GetRequestSendsEncodedParametersAndReportsARefusedConnection()
        {
            string query = null;
            using (TestServer server = new TestServer(c => query = c.Request.RawUrl))
            {
                HttpResult result = HttpCommProcess.GetRequest(server.Url + "q?x=1", new Hashtable { { "name", "a b&c" } });
                Assert.Equal(System.Net.HttpStatusCode.OK, result.Statu);
                Assert.Equal("/q?x=1&name=a%20b%26c", query);
            }
            using (TestServer closed = new TestServer(c => { }))
            {
                string url = closed.Url;
                closed.Dispose();
                Assert.Equal((System.Net.HttpStatusCode)0, HttpCommProcess.GetRequest(url, null).Statu);
            }
        }

        [Fact]
        public void ConvertFromJsonReadsTheTabResult()
        {
            GetTagInfoResult result = JSON.ConvertFromJson<GetTagInfoResult>(Tabs.Replace("{0}", "pass"));
            Assert.Equal("pass", result.metaData.result);
            Assert.Equal("2026-01-02", result.metaData.lastupdate);
            Assert.Equal("yes", result.tabs[0].accept_Token);
            Assert.Equal("parameter", result.tabs[0].parameter_Method);
            Assert.Equal("s", result.tabs[1].section);
        }

        [Fact]
        public void OpenTaskStartsTheProgramWithItsArgument()
        {
            TaskManager manager = new TaskManager();
            Assert.Null(manager.GetTask(null));
            Assert.Null(manager.GetTask("close"));
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            manager.GetTask("Open").Execute("touch", "page", path, null, null);
            for (int i = 0; i < 100 && !File.Exists(path); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(File.Exists(path));
            File.Delete(path);
        }
    }
}
