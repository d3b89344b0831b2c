/*
 * Collects machine identifiers into public properties and forwards analytics events to script in
 * the page hosted by the main window. The properties stay null until GetAppInfo runs, and tab URLs
 * are built from SerialNo, MachineType and MacAddress.
 */
namespace Privilge.App
{
    using Privilge.IntegrateEvritraID;
    using System;

    public class AppInfo
    {
        public string SerialNo { get; set; }

        public string MachineType { get; set; }

        public string OsVersion { get; set; }

        public string IEVersion { get; set; }

        public string MacAddress { get; set; }

        /// <summary>
        /// Fills the five properties in order and swallows any exception, so properties after a
        /// failing call keep their earlier values.
        /// </summary>
        public void GetAppInfo()
        {
            try
            {
                this.SerialNo = Privilge.IntegrateEvritraID.SystemInfo.GetSerialNo();
                this.MachineType = Privilge.IntegrateEvritraID.SystemInfo.GetMachineType();
                this.OsVersion = Privilge.IntegrateEvritraID.SystemInfo.GetOsVersion();
                this.IEVersion = Privilge.IntegrateEvritraID.SystemInfo.IEVersion();
                this.MacAddress = Privilge.IntegrateEvritraID.SystemInfo.GetMac();
            }
            catch (Exception)
            {
            }
        }

        public void AvatarPush(string category, string action, string label, string arg = "")
        {
            try
            {
                // Skips the call until a page is loaded, since InvokeScript needs a document.
                if (MainWindow.Instance.webContent.Document != null)
                {
                    // Calls the page's JavaScript function AvatarPush with four string arguments.
                    // A script error is logged rather than thrown.
                    MainWindow.Instance.webContent.InvokeScript("AvatarPush", new object[] { category, action, label, arg });
                }
            }
            catch (Exception e)
            {
                LogHelper.Info(e.ToString());
            }
        }
    }
}
