/*
 * Public methods that page script calls into the native window. It is marked COM-visible so a
 * hosted WebBrowser can reach it when it is set as the scripting object. Each method forwards to
 * the MainWindow or WelcomeWindow singleton, so those must exist before any script call.
 */
namespace Privilge.App
{
    using Privilge.App.Model;
    using Privilge.IntegrateEvritraID;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    [PermissionSet(SecurityAction.Demand, Name="FullTrust"), ComVisible(true)]
    public class ScriptObject
    {
        public void LoginEvritraID()
        {
            MainWindow.Instance.EvritraID.Login();
        }

        public void GoFirst()
        {
            WelcomeWindow.Instance.CloseWindow();
        }

        public void ViewCoinUsage()
        {
            WelcomeWindow.Instance.ViewCoinUsage();
        }

        public void UsingCoin()
        {
            WelcomeWindow.Instance.CloseWindow();
        }

        public void CloseViewCoinUsage()
        {
            WelcomeWindow.Instance.CloseViewCoinUsage();
        }

        /// <summary>
        /// A title equal to the fixed forum title opens the forum and reports Id as the task id.
        /// Any other title starts the app task. Errors are logged by message only and are never
        /// returned to the script.
        /// </summary>
        public void ExecuteTask(string appId, string exefile, string Id, string taskId, string title)
        {
            try
            {
                if (title == "打开论坛")
                {
                    DoTask.OpenForum(Id);
                    return;
                }
                DoTask.MachineTestAndGbgDetc(appId, exefile, Id, taskId);
            }
            catch (Exception e)
            {
                LogHelper.Info(e.Message);
            }
        }

        public void LinkToUserCenter()
        {
            // Reuses the window's click handler, with null sender and arguments.
            MainWindow.Instance.userCenter_MouseLeftButtonDown(null, null);
        }

        public void RefreshUserIcon()
        {
            MainWindow.Instance.EvritraID.RefreshUserInfo();
        }

        public void LinkToTab(string url)
        {
            int i = url.ToLower().IndexOf("discounts");
            if (i > -1)
            {
                return;
            }
            int j = url.ToLower().IndexOf("recommend");
            if (j > -1)
            {
                return;
            }
            int k = url.ToLower().IndexOf("amusement");
            if (k > -1)
            {
                return;
            }
            url.ToLower().IndexOf("gameinfo");
        }

        /// <summary>
        /// Strips any query string from the script's URL and compares it with each tag's Url,
        /// ignoring case. For example, "page.html?sn=1" becomes "page.html". Every match is
        /// selected, so the last matching tag ends up selected.
        /// </summary>
        public void SelectTab(string url)
        {
            if (MainWindow.Instance.privilegeVM == null || MainWindow.Instance.privilegeVM.TitleTagList.Count < 1)
            {
                return;
            }
            foreach (TitleTagInfo tag in MainWindow.Instance.privilegeVM.TitleTagList)
            {
                int i = url.IndexOf("?");
                if (i > -1)
                {
                    url = url.Substring(0, i);
                }
                if (tag.Url.ToLower().Equals(url.ToLower()))
                {
                    MainWindow.Instance.privilegeVM.SetSelectedStatus(tag);
                }
            }
        }
    }
}
