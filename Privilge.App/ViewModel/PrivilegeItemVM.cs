/*
 * View-model for the tab strip. It owns the selection state and, on a click, builds the tab's URL
 * with serial, session and machine parameters before loading it in the main window. Both the tag
 * list and the last selected tag are static, so every instance shares them.
 */
namespace Privilge.App.ViewModel
{
    using Privilge.App.Model;
    using Microsoft.Win32;
    using System;
    using System.Collections.ObjectModel;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Windows.Input;
    using Privilge.IntegrateEvritraID;

    public class PrivilegeItemVM
    {
        private static ObservableCollection<TitleTagInfo> titleTagList = new ObservableCollection<TitleTagInfo>();

        /// <summary>
        /// Last selected tag. It is cleared to "False" at the start of the next click.
        /// </summary>
        public static TitleTagInfo previewTag;

        private ICommand onTitleTagClickCommand;

        public ICommand OnTitleTagClickCommand
        {
            get
            {
                // Created on first access and then reused.
                return this.onTitleTagClickCommand ?? (this.onTitleTagClickCommand = new RelayCommand(this.SelectTagClick));
            }
        }

        /// <summary>
        /// The URL starts with "?sn=" plus the serial number and adds pctype when the tag accepts
        /// machine info. Session ID, token and MAC address come next. The one exception is a tag
        /// with the parameter method, machine info, and the fixed title at the special-title check,
        /// which gets a different Session id property and no MAC. The page is then loaded and an
        /// analytics event is pushed.
        /// </summary>
        private void SelectTagClick(object obj)
        {
            if (previewTag != null)
            {
                previewTag.IsSelected = "False";
            }
            var tag = obj as TitleTagInfo;
            if (tag != null)
            {
                this.SetSelectedStatus(tag);
                if (!string.IsNullOrEmpty(tag.Url))
                {
                    var url = tag.Url;
                    // "?" is appended directly, so tag.Url is expected to have no query string of
                    // its own.
                    url = url + "?sn=" + MainWindow.Instance.appInfo.SerialNo;
                    if (tag.Accept_MachineInfo)
                    {
                        url = url + "&pctype=" + MainWindow.Instance.appInfo.MachineType;
                    }

                    if (!string.IsNullOrEmpty(tag.Parameter_method) && tag.Parameter_method.ToLower().Equals("parameter"))
                    {
                        if (tag.Accept_MachineInfo)
                        {
                            if (tag.MenuTitle == "乐币夺宝")
                            {
                                url = url + "&evritraID=" + Session.Instance.Lenovoid + "&token=" + Session.Instance.St;
                            }
                            else
                            {
                                url = url + "&evritraID=" + Session.Instance.ID + "&token=" + Session.Instance.St + "&macaddress=" + MainWindow.Instance.appInfo.MacAddress;
                            }
                        }
                        else
                        {
                            url = url + "&evritraID=" + Session.Instance.ID + "&token=" + Session.Instance.St + "&macaddress=" + MainWindow.Instance.appInfo.MacAddress;
                        }
                    }
                    else
                    {
                        url = url + "&evritraID=" + Session.Instance.ID + "&token=" + Session.Instance.St + "&macaddress=" + MainWindow.Instance.appInfo.MacAddress;
                    }
                    MainWindow.Instance.LoadURL(url);
                    MainWindow.Instance.appInfo.AvatarPush("Tab切换", tag.MenuTitle, "", "");
                }
            }
        }

        /// <summary>
        /// Records the tag as previewTag and sets every other tag to "False". Tags are compared by
        /// MenuTitle, so a tag sharing the selected title keeps its current state. It then clears
        /// the main window's logo selection.
        /// </summary>
        public void SetSelectedStatus(TitleTagInfo tag)
        {
            previewTag = tag;
            tag.IsSelected = "True";
            foreach (TitleTagInfo item in TitleTagList)
            {
                if (!item.MenuTitle.Equals(tag.MenuTitle))
                {
                    item.IsSelected = "False";
                }
            }
            MainWindow.Instance.IsLogoGridSelect = false;
            MainWindow.Instance.SetMouseLeaveLogoBrd();
        }

        public ObservableCollection<TitleTagInfo> TitleTagList
        {
            get
            {
                // Returns the shared static collection, so a setter call on one instance replaces
                // the list for all of them.
                return titleTagList;
            }
            set
            {
                titleTagList = value;
            }
        }
    }
}
