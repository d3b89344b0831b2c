/*
 * Turns a saved tab-list JSON file into sorted TitleTagInfo objects with icon brushes. Icons come
 * either from pack resources or from the downloaded logo folder. Any read or parse failure ends in
 * an empty list, so callers never get null.
 */
namespace Privilge.App
{
    using Privilge.App.Model;
    using Privilge.IntegrateEvritraID;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public class TabManager
    {
        /// <summary>
        /// Loads a file saved from the server, so icons come from the downloaded logo folder.
        /// </summary>
        public List<TitleTagInfo> LoadLastUpdate(string jsonPath)
        {
            return this.LoadData(jsonPath, false);
        }

        public List<TitleTagInfo> LoadData(string jsonPath, bool isLocal = false)
        {
            List<TitleTagInfo> list = new List<TitleTagInfo>();
            try
            {
                using (FileStream fileStream = new FileStream(jsonPath, FileMode.Open, FileAccess.Read))
                using (TextReader txtReader = new StreamReader(fileStream, Encoding.UTF8))
                {
                    string jsonString = txtReader.ReadToEnd();
                    if (!string.IsNullOrEmpty(jsonString))
                    {
                        // The first parse into a dictionary only checks that both "metaData" and
                        // "tabs" keys exist. Only then does the typed parse run.
                        Dictionary<string, object> listOfObjJson = JSON.ConvertFromJson<Dictionary<string, object>>(jsonString);
                        if (listOfObjJson != null && listOfObjJson.ContainsKey("metaData") && listOfObjJson.ContainsKey("tabs"))
                        {
                            GetTagInfoResult metaObjResult = JSON.ConvertFromJson<GetTagInfoResult>(jsonString);
                            if (metaObjResult != null)
                            {
                                for (int i = 0; i < metaObjResult.tabs.Count; i++)
                                {
                                    list.Add(this.ConvertToTab(metaObjResult.tabs[i], isLocal));
                                }
                                // Tabs are sorted by Index after conversion, so file order does
                                // not matter.
                                Sort(ref list);
                                return list;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                LogHelper.Info(exception.ToString());
                return list;
            }
            return list;
        }

        /// <summary>
        /// When isLocal is true, the picture fields name resources under ViewModel. Otherwise the
        /// icon is read from the logo folder by index. For example, index 4 gives "4_0.png" for
        /// normal and "4_1.png" for mouse-over. An empty picture field falls back to the gray or
        /// red packaged icon.
        /// </summary>
        public TitleTagInfo ConvertToTab(TagInfo tag, bool isLocal = false)
        {
            TitleTagInfo tab = new TitleTagInfo();
            if (tag.accept_MachineInfo != null && tag.accept_MachineInfo.ToLower().Equals("yes"))
            {
                tab.Accept_MachineInfo = true;
            }
            else
            {
                tab.Accept_MachineInfo = false;
            }

            if (tag.accept_Token != null && tag.accept_Token.ToLower().Equals("yes"))
            {
                tab.Accept_Token = true;
            }
            else
            {
                tab.Accept_Token = false;
            }
            tab.Index = tag.index;
            tab.MenuTitle = tag.title;
            if (!string.IsNullOrEmpty(tag.picture_Selected_Url))
            {
                if (isLocal)
                {
                    tab.MouseEnterIcon = this.GetBackGround(tag.picture_Selected_Url);
                }
                else
                {
                    tab.MouseEnterIcon = this.GetImageFromDir(string.Format("{0}_1.png", tag.index));
                }
            }
            else
            {
                tab.MouseEnterIcon = this.GetBackGround("icon_all_red.png");
            }
            if (!string.IsNullOrEmpty(tag.picture_Url))
            {
                if (isLocal)
                {
                    tab.NormalIcon = this.GetBackGround(tag.picture_Url);
                }
                else
                {
                    tab.NormalIcon = this.GetImageFromDir(string.Format("{0}_0.png", tag.index));
                }
            }
            else
            {
                tab.NormalIcon = this.GetBackGround("icon_all_gray.png");
            }
            tab.Parameter_method = tag.parameter_Method;
            tab.Url = tag.url;
            tab.Section = tag.section;
            return tab;
        }

        /// <summary>
        /// Bubble sort by Index in place with n-1 passes. It swaps only on strictly greater, so
        /// equal indexes keep their order. For example, [3,1,2] becomes [1,3,2] and then [1,2,3].
        /// </summary>
        public static void Sort(ref List<TitleTagInfo> list)
        {
            for (int i = 1; i < list.Count; i++)
            {
                for (int j = 0; j < list.Count - 1; j++)
                {
                    if (list[j].Index > list[j + 1].Index)
                    {
                        TitleTagInfo tmp = list[j];
                        list[j] = list[j + 1];
                        list[j + 1] = tmp;
                    }
                }
            }
        }

        private ImageBrush GetImageFromDir(string fileName)
        {
            // LocalPath is assumed to end with a separator, since "logo\" is appended directly.
            string fullPath = MainWindow.Instance.LocalPath + "logo\\" + fileName;
            if (System.IO.File.Exists(fullPath))
            {
                return new ImageBrush() { ImageSource = GetBitmapImage(fullPath) };
            }
            else
            {
                return this.GetBackGround("icon_all_gray.png");
            }
        }

        public BitmapImage GetBitmapImage(string imgPath)
        {
            try
            {
                // A bad path gives null, which leaves the brush with no image instead of throwing.
                BitmapImage image = new BitmapImage(new Uri(imgPath, UriKind.RelativeOrAbsolute));
                return image;
            }
            catch
            {
                return null;
            }
        }

        private ImageBrush GetBackGround(string fileName)
        {
            try
            {
                BitmapImage bm = new BitmapImage();
                ImageBrush brush = new ImageBrush();
                bm.BeginInit();
                // Loads from the ViewModel folder of the application's pack resources. A failure
                // returns null, and the tab then has no icon brush.
                bm.UriSource = new Uri("pack://application:,,,/ViewModel/" + fileName, UriKind.RelativeOrAbsolute);
                bm.EndInit();
                brush.ImageSource = bm;
                return brush;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void LoadLastUpdate()
        {
        }
    }
}
