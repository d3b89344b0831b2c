/*
 * Fetches the tab list from the server and downloads tab icons into a logo folder under
 * ProgramData on the system drive. Results are announced through two events, never returned.
 * GetSoftIcon later reads those files back by matching the "<id>_<0|1>" name pattern that
 * GetTabImage writes. That shared naming is the contract between the download and display sides.
 */
namespace Privilge.App
{
    using Privilge.App.Model;
    using Privilge.IntegrateEvritraID;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    internal class GetServerData
    {
        /// <summary>
        /// Raised with the parsed tab list, or with an empty list on any failed request or rejected
        /// result.
        /// </summary>
        public event GetTagInfoComplete OnGetTagInfoComplete;

        /// <summary>
        /// Raised once for each icon that is present on disk, whether it was just downloaded or
        /// already existed.
        /// </summary>
        public event GetTagImageComplete OnGetTagImageComplete;

        private string logoPath;
        private string systemBase;

        public GetServerData()
        {
            this.systemBase = Environment.GetFolderPath(Environment.SpecialFolder.System);
            // Keeps only the drive part of the system folder, e.g. "C:\Windows\System32" becomes
            // "C:", so the base folder sits on the system drive.
            this.systemBase = this.systemBase.Substring(0, 2);
            this.systemBase = this.systemBase + @"\ProgramData\Evritra\Privilege\";
            this.logoPath = this.systemBase + @"logo";
        }

        private void SaveTabJsonFile(string filename, string content)
        {
            if (!Directory.Exists(this.systemBase))
            {
                Directory.CreateDirectory(this.systemBase);
            }
            using (StreamWriter writer = new StreamWriter(this.systemBase + @"\" + filename, false, Encoding.UTF8))
            {
                writer.Write(content);
            }
        }

        /// <summary>
        /// Sends phoneModel and channel as request parameters. Listeners get the tabs only when the
        /// status is OK and metaData.result is "pass". Every other outcome gives them an empty
        /// list, so they always receive a list.
        /// </summary>
        public void GetTagInfo(string url, string machineType, string channel)
        {
            Hashtable parameters = new Hashtable();
            parameters.Add("phoneModel", machineType);
            parameters.Add("channel", channel);
            HttpResult receiverMsg = HttpCommProcess.GetRequest(url, parameters);
            LogHelper.Info("获取任务信息接口，服务器返回状态：" + receiverMsg.Statu);
            if (receiverMsg.Statu == HttpStatusCode.OK)
            {
                string jsonString = receiverMsg.ResponseContent;
                LogHelper.Info("获取任务信息接口，服务器返回JSON：" + receiverMsg.ResponseContent);
                GetTagInfoResult taginfoResult = JSON.ConvertFromJson<GetTagInfoResult>(jsonString);
                if ((taginfoResult != null) && (taginfoResult.metaData.result == "pass"))
                {
                    List<TagInfo> tagInfo = taginfoResult.tabs;
                    if (this.OnGetTagInfoComplete != null)
                    {
                        this.OnGetTagInfoComplete(tagInfo);
                    }
                }
                else
                {
                    LogHelper.Info(jsonString);
                    if (this.OnGetTagInfoComplete != null)
                    {
                        this.OnGetTagInfoComplete(new List<TagInfo>());
                    }
                }
            }
            else if (this.OnGetTagInfoComplete != null)
            {
                this.OnGetTagInfoComplete(new List<TagInfo>());
            }
        }

        /// <summary>
        /// Each tuple pairs a tab index with an icon URL. For example, (3, ".../icon.png") is saved
        /// as "3_0.png" for the normal icon or "3_1.png" for the selected icon. Any exception is
        /// logged and the loop moves on to the next tuple.
        /// </summary>
        public void GetTabImage(List<Tuple<int, string>> uris, bool isNormal)
        {
            string saveFileName = string.Empty;
            foreach (var tuple in uris)
            {
                var uri = tuple.Item2;
                try
                {
                    string fileUrl = Uri.UnescapeDataString(uri);
                    // Takes the extension from the last dot of the unescaped URL. A URL with no
                    // dot makes Substring throw, and that tuple is skipped.
                    string extension = fileUrl.Substring(fileUrl.LastIndexOf("."));
                    if (isNormal)
                    {
                        saveFileName = tuple.Item1 + "_0" + extension;
                    }
                    else
                    {
                        saveFileName = tuple.Item1 + "_1" + extension;
                    }
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    if (!Directory.Exists(this.logoPath))
                    {
                        Directory.CreateDirectory(this.logoPath);
                    }

                    // An icon already on disk is not rewritten. The event still fires so listeners
                    // treat it as available, and the unread response is disposed.
                    if (File.Exists(this.logoPath + "\\" + saveFileName))
                    {
                        if (this.OnGetTagImageComplete != null)
                        {
                            this.OnGetTagImageComplete(tuple.Item1.ToString(), isNormal);
                        }
                        response.Dispose();
                        continue;
                    }

                    using (response)
                    using (Stream stream = response.GetResponseStream())
                    using (Stream fileStream = new FileStream(this.logoPath + "\\" + saveFileName, FileMode.Create))
                    {
                        // Copies the body in 2048-byte chunks until Read returns 0.
                        byte[] byteArray = new byte[2048];
                        int readLength = stream.Read(byteArray, 0, byteArray.Length);
                        while (readLength > 0)
                        {
                            fileStream.Write(byteArray, 0, readLength);
                            readLength = stream.Read(byteArray, 0, byteArray.Length);
                        }
                        fileStream.Close();
                        stream.Close();
                    }
                    if (this.OnGetTagImageComplete != null)
                    {
                        this.OnGetTagImageComplete(tuple.Item1.ToString(), isNormal);
                    }

                }
                catch (Exception exception)
                {
                    LogHelper.Info(exception.ToString());
                    continue;
                }
            }
        }

        /// <summary>
        /// Scans the logo folder for a file whose name starts with "&lt;IconId&gt;_" and whose next
        /// character is "0" for the normal icon or "1" for the selected one. If none matches, it
        /// uses the packaged default logo. The folder must exist, because GetFiles on a missing
        /// directory throws DirectoryNotFoundException.
        /// </summary>
        public ImageBrush GetSoftIcon(string IconId, bool isNormal)
        {
            ImageBrush brush = new ImageBrush();
            BitmapImage bm = new BitmapImage();
            bool found = false;
            string logoImgDir = this.logoPath + "\\";
            string flag = string.Empty;
            DirectoryInfo dir = new DirectoryInfo(logoImgDir);
            FileInfo[] file = dir.GetFiles();
            string iconId = string.Empty;
            foreach (FileInfo f in file)
            {
                string fileName = f.FullName.Replace(logoImgDir, "");
                int index = fileName.IndexOf("_");
                // iconId keeps the underscore, so IconId "1" matches "1_0.png" but not "13_0.png".
                // A name with no underscore gives an empty iconId and never matches.
                iconId = fileName.Substring(0, index + 1);
                flag = fileName.Substring(index + 1, 1);
                if (iconId == IconId + "_")
                {
                    if (isNormal)
                    {
                        if (flag != "0")
                        {
                            continue;
                        }

                        bm.BeginInit();
                        bm.UriSource = new Uri(logoImgDir + fileName, UriKind.Absolute);
                        bm.EndInit();
                        found = true;
                        break;
                    }
                    else
                    {
                        if (flag == "1")
                        {
                            bm.BeginInit();
                            bm.UriSource = new Uri(logoImgDir + fileName, UriKind.RelativeOrAbsolute);
                            bm.EndInit();
                            found = true;
                            break;
                        }
                    }
                }
            }

            if (!found)
            {
                bm.BeginInit();
                bm.UriSource = new Uri("/Image/default_logo.png", UriKind.RelativeOrAbsolute);
                bm.EndInit();
            }

            if (bm != null)
            {
                brush.ImageSource = bm;
            }

            return brush;
        }

        /// <summary>
        /// Signature of OnGetTagImageComplete. It carries the tab index as text and which variant
        /// was stored.
        /// </summary>
        public delegate void GetTagImageComplete(string fileName, bool isNormal);

        /// <summary>
        /// Signature of OnGetTagInfoComplete.
        /// </summary>
        public delegate void GetTagInfoComplete(List<TagInfo> tagInfo);
    }
}
