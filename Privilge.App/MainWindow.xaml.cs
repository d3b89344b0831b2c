using System;
using System.Collections.Generic; // IEnumerator, List<> 
using System.Windows;

using mshtml;
using Privilge.UI;
using Privilge.IntegrateEvritraID;
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Win32;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.IO;
using Privilge.UI.Windows.Controls;
using System.Diagnostics;
using Privilge.App.Model;
using IWshRuntimeLibrary;
using File = System.IO.File;

namespace Privilge.App
{
	public partial class MainWindow : CustomWindow
	{
		protected const int WM_USER = 1024;
		protected const int WM_APP = WM_USER + 100;

		private const int WM_SETTINGCHANGE = 0x001A;
		private const int SPI_ICONVERTICALSPACING = 0x0018;

		public IntegrateID EvritraID;
		private TextBlock loginStatus;
		private TextBlock title;
		private System.Windows.Controls.Image logo;
		private TextBlock level;
		private Popup layerMask;
		private ImageButton openMenu;
		private string BaseURL = string.Empty;
		public string LocalPath = string.Empty;
		private TabManager manager = new TabManager();

		public static MainWindow Instance;

		public delegate void LoginEvent();

		public event LoginEvent OnLoginEvent;

		public IntPtr wpfHwnd = new IntPtr();

		public AppInfo appInfo;

		public Privilge.App.ViewModel.PrivilegeItemVM privilegeVM;

		private GetServerData serverData;

		private List<TagInfo> TagInfo;

		private bool reportStartEvents = false;

		public MainWindow()
		{
			this.InitializeComponent();

			LocalPath = System.Environment.GetFolderPath(Environment.SpecialFolder.System);
			// Keeps only the drive letter and colon of the system folder, so "C:\Windows\system32"
			// gives "C:" and LocalPath becomes "C:\ProgramData\Evritra\Privilege\".
			LocalPath = LocalPath.Substring(0, 2);
			LocalPath += "\\" + "ProgramData\\Evritra\\Privilege\\";

			MainWindow.Instance = this;
			this.privilegeVM = new Privilge.App.ViewModel.PrivilegeItemVM();
			this.DataContext = privilegeVM;

			this.webContent.Navigating += new System.Windows.Navigation.NavigatingCancelEventHandler(webContent_Navigating);
			this.EvritraID = IntegrateID.GetInstance();
			this.EvritraID.OnLogin += new Privilge.IntegrateEvritraID.IntegrateID.loginDelegate(EvritraID_OnLogin);
			this.EvritraID.OnLogout += new System.EventHandler(EvritraID_OnLogout);

			this.EvritraID.Check();

			// Passing handledEventsToo=true lets this handler still get mouse downs that the
			// button itself marks handled. The same applies to the store, shortcut and menu
			// handlers.
			this.reload.AddHandler(Button.MouseDownEvent, new MouseButtonEventHandler(reload_MouseDown), true);

			appInfo = new AppInfo();
			appInfo.GetAppInfo();

			this.webContent.ObjectForScripting = new ScriptObject();

            serverData = new GetServerData();
            LoadTab();
            InitContent();
        }

		private void LoadTab()
		{
			try
			{
				serverData.OnGetTagInfoComplete += new GetServerData.GetTagInfoComplete(serverData_OnGetTagInfoComplete);
				serverData.OnGetTagImageComplete += new GetServerData.GetTagImageComplete(serverData_OnGetTagImageComplete);
                serverData.GetTagInfo("https://tabs.example/v3/a/u/tab/list", this.appInfo.MachineType, "pcmanager");
			}
			catch (Exception ex)
			{
				Privilge.IntegrateEvritraID.LogHelper.Info(ex.ToString());
			}
		}

		/// <summary>
		/// 加载tab列表
		/// </summary>
		/// <param name="list"></param>
		private void LoadTabItem(List<Privilge.App.Model.TitleTagInfo> list)
		{
			try
			{
                privilegeVM.TitleTagList.Clear();
                foreach (Privilge.App.Model.TitleTagInfo info in list)
                {
                    this.privilegeVM.TitleTagList.Add(info);
                }
                // Callers pass a non-empty, already sorted list, and the first tab's URL sets
                // BaseURL for the detail, user and welcome pages.
                this.GetBaseURL(list[0]);
			}
			catch (Exception ex)
			{
				Privilge.IntegrateEvritraID.LogHelper.Info(ex.ToString());
			}
		}

		private void GetBaseURL(Model.TitleTagInfo info)
		{
			if (info != null && !string.IsNullOrEmpty(info.Url))
			{
				string url = info.Url;
				if (info.Url.EndsWith("/"))
				{
					url = info.Url.Substring(0, info.Url.Length - 1);
				}

				int index = url.LastIndexOf("/");
				this.BaseURL = url.Substring(0, index);
			}
		}

		#region 下载图片

        void serverData_OnGetTagImageComplete(string fileName, bool isNormal)
        {
            // Icon callbacks arrive from the download worker, so tab icons are updated through the
            // UI dispatcher.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (isNormal)
                    foreach (var tab in this.privilegeVM.TitleTagList)
                    {
                        // Images are named by tab index, so a tab matches when its Index as text
                        // equals fileName. The normal and selected icons arrive in separate calls,
                        // told apart by isNormal.
                        if (tab.Index.ToString() == fileName)
                            tab.NormalIcon = serverData.GetSoftIcon(fileName, isNormal);
                    }
                else
                    foreach (var tab in this.privilegeVM.TitleTagList)
                    {
                        if (tab.Index.ToString() == fileName)
                            tab.MouseEnterIcon = serverData.GetSoftIcon(fileName, isNormal);
                    }
            }));
        }
		#endregion

		#region 获取服务器端信息

        private void serverData_OnGetTagInfoComplete(List<TagInfo> tagInfo)
        {
            this.TagInfo = tagInfo;
            List<TitleTagInfo> tabList = new List<TitleTagInfo>();
            foreach (var tag in tagInfo)
            {
                tabList.Add(manager.ConvertToTab(tag, false));
            }
            // Sorting comes before LoadTabItem because the first tab after sorting supplies
            // BaseURL and is the default selection.
            TabManager.Sort(ref tabList);

            if (tabList.Count > 0)
            {
                LoadTabItem(tabList);
            }

            // Icon downloads run on a worker thread. It reads this.TagInfo, which is set above
            // before the worker starts.
            System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();
            bw.DoWork += new System.ComponentModel.DoWorkEventHandler(bw_DoWork);
            bw.RunWorkerAsync();
        }

		void bw_DoWork(object sender, DoWorkEventArgs e)
		{
			List<Tuple<int, string>> selectedTab = new List<Tuple<int, string>>();
			List<Tuple<int, string>> normalTab = new List<Tuple<int, string>>();
			foreach (var tag in this.TagInfo)
			{
				normalTab.Add(new Tuple<int, string>(tag.index, tag.picture_Url));
				selectedTab.Add(new Tuple<int, string>(tag.index, tag.picture_Selected_Url));
			}
			serverData.GetTabImage(normalTab, true);
			serverData.GetTabImage(selectedTab, false);
		}

		#endregion

		private void webContent_Navigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
		{
			SetWebBrowserSilent(sender as WebBrowser, true);
		}

		private void SetWebBrowserSilent(WebBrowser webBrowser, bool silent)
		{
			// WebBrowser does not expose Silent, so the private COM browser field is read by
			// reflection. Both checks let the call do nothing if the field is absent or the COM
			// object is not yet created.
			System.Reflection.FieldInfo fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2",
				System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

			if (fiComWebBrowser != null)
			{
				object objComWebBrowser = fiComWebBrowser.GetValue(webBrowser);

				if (objComWebBrowser != null)
				{
					objComWebBrowser.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty,
					null,
					objComWebBrowser,
					new object[] { silent });
				}
			}
		}

		public void InitContent()
		{
			if (SystemInfo.IsConnected())
			{
				LogHelper.Info("have enter InitContent func");
				this.NoNetwork.Visibility = Visibility.Collapsed;
				try
				{
					// A nonzero taskid opens that task's detail page instead of a tab. It is then
					// reset to 0, so each stored id is shown only once.
					object obj = Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\Evritra\\PCManager\\EvritraPrivilege\\", "taskid", null);
					if (obj != null)
					{
						int taskId = Convert.ToInt32(obj);
						if (taskId != 0)
						{
							LoadURL(this.BaseURL + "/detail/" + taskId);
							Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Evritra\\PCManager\\EvritraPrivilege\\", "taskid", 0);
						}
						else
						{
							InitPrivilegeItemVM();
						}
					}
					else
					{
						InitPrivilegeItemVM();
					}
				}
				catch (Exception ex)
				{
					LogHelper.Info(ex.ToString());
				}
			}
			else
			{
				this.webContent.Visibility = System.Windows.Visibility.Collapsed;
				this.NoNetwork.Visibility = Visibility.Visible;
			}

			LogHelper.Info("Have exit InitContent func");
		}

		private void InitPrivilegeItemVM()
		{
			if (privilegeVM.TitleTagList.Count > 0)
			{
				// Starts with the first tab, then switches to the first one whose IsSelected is
				// exactly "True". The comparison is case-sensitive.
				Privilge.App.ViewModel.PrivilegeItemVM.previewTag = privilegeVM.TitleTagList[0];
				foreach (Privilge.App.Model.TitleTagInfo info in privilegeVM.TitleTagList)
				{
					if (!string.IsNullOrEmpty(info.IsSelected) && info.IsSelected.Equals("True"))
					{
						Privilge.App.ViewModel.PrivilegeItemVM.previewTag = info;
						break;
					}
				}
				Privilge.App.ViewModel.PrivilegeItemVM.previewTag.IsSelected = "True";

				string url = Privilge.App.ViewModel.PrivilegeItemVM.previewTag.Url;
				if (Privilge.App.ViewModel.PrivilegeItemVM.previewTag.Accept_MachineInfo)
				{
					// pctype is added with "?", so this form holds only for tab URLs that carry no
					// query string yet.
					url = url + "?pctype=" + MainWindow.Instance.appInfo.MachineType;
				}
				LoadURL(url);
			}
		}

		private void EvritraID_OnLogin(string nick, MemoryStream ms, string activity)
		{
			// The header is updated only after OnApplyTemplate has found the logo and title parts.
			// OnLoginEvent still fires either way.
			if (logo != null && title != null)
			{
				// Login can be raised off the UI thread, so the header update is queued to the
				// dispatcher together with the avatar stream.
				this.Dispatcher.BeginInvoke(new Action<MemoryStream>(delegate(MemoryStream m)
					 {
						 if (logo != null)
						 {
							 if (m != null)
							 {
								 BitmapImage image = new BitmapImage();
								 image.BeginInit();
								 image.StreamSource = m;
								 // OnLoad makes EndInit read the whole stream, and Freeze allows
								 // the image to be shared. This is what lets the stream be
								 // disposed at the end of the block.
								 image.CacheOption = BitmapCacheOption.OnLoad;
								 image.EndInit();
								 image.Freeze();
								 logo.Source = image;
							 }
							 else
							 {
								 logo.Source = new BitmapImage(new Uri("/Privilege.UI;component/Assets/header_default_1.jpg", UriKind.Relative));
							 }

							 title.Text = nick;
							 title.Foreground = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#df2625")));
							 SetLevel(activity);
							 AfterLogin();

							 if (m != null)
								 m.Dispose();
						 }
					 }), ms);
			}

			// This fires at once on the raising thread, before the queued header update has run.
			if (OnLoginEvent != null)
				OnLoginEvent();
		}


		private void AfterLogin()
		{
			EvritraID.IsGetUserInfoSuccess = true;
			this.SetLocalStorage();

			try
			{
				this.appInfo.AvatarPush("启动", "已登录", " ", "pctype:" + this.appInfo.MachineType + ",lenovoid:" + Session.Instance.Lenovoid);
			}
			catch
			{
			}
		}

		private void SetLocalStorage()
		{
			try
			{
				if (webContent.Document != null)
				{
					// The loaded page must define setLocalStorage, taking account id, token,
					// machine type, user id and MAC address in that order. A page without it
					// throws, and the exception is logged.
					webContent.InvokeScript("setLocalStorage", new object[] { Session.Instance.Lenovoid, Session.Instance.St, this.appInfo.MachineType, Session.Instance.ID, appInfo.MacAddress });
				}
			}
			catch (System.Exception ex)
			{
				LogHelper.Info(ex.Message);
			}
		}

		private void Lenovologout()
		{
			try
			{
				if (webContent.Document != null)
				{
					// Calls the same page function with five empty strings to clear the stored
					// login on the page side.
					webContent.InvokeScript("setLocalStorage", new object[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty });
				}
			}
			catch
			{
			}
		}

		public void LoadURL(string strURL)
		{
			if (strURL.Length > 0)
			{
				try
				{
					if (!SystemInfo.IsConnected())
					{
						this.webContent.Visibility = System.Windows.Visibility.Collapsed;
						this.NoNetwork.Visibility = Visibility.Visible;
					}
					else
					{
						webContent.Focus();
						new Privilge.UI.Presentation.WebBrowserZoomInvoker(webContent) { URL = strURL }.AddZoomInvoker();
					}
				}
				catch (Exception ex)
				{
					LogHelper.Info(ex.ToString());
				}
			}
		}

		private void SetLevel(string level)
		{
			loginStatus.Visibility = Visibility.Collapsed;
			this.level.Visibility = Visibility.Visible;
			openMenu.Visibility = Visibility.Visible;
			// Column 4 of the logo grid is 20 px while logged in, when level and menu show, and 2
			// px after logout.
			this.logoGrid.ColumnDefinitions[4].Width = new GridLength(20, GridUnitType.Pixel);
			this.level.Text = string.Format("活跃：{0}", level);
		}

		private void EvritraID_OnLogout(object sender, EventArgs e)
		{
			this.Dispatcher.BeginInvoke(new Action<string>(delegate(string p)
			{
				if (loginStatus != null)
				{
					loginStatus.Text = "未登录";
					loginStatus.Visibility = Visibility.Visible;
					level.Visibility = Visibility.Collapsed;
					openMenu.Visibility = Visibility.Collapsed;
					title.Text = "联想特权中心";
					this.logoGrid.ColumnDefinitions[4].Width = new GridLength(2, GridUnitType.Pixel);
					logo.Source = new BitmapImage(new Uri("/Privilege.UI;component/Assets/logo_default.png", UriKind.Relative));
                    EvritraID.IsGetUserInfoSuccess = false;
                    Lenovologout();
					appInfo.AvatarPush("EvritraID", "登出", " ", "");
				}
			}), e);
		}

		private void webContent_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
		{

			IHTMLDocument2 htmDoc = (IHTMLDocument2)this.webContent.Document;

			if (htmDoc != null && htmDoc.body != null)
			{
				htmDoc.body.parentElement.style.overflow = "hidden";
				htmDoc.body.setAttribute("scroll", "no", 1);
				HTMLDocument doc = webContent.Document as HTMLDocument;
				string title = doc.title;
				// Failed navigations still raise LoadCompleted and show the browser's own error
				// page, so it is recognized by its English or Chinese title.
				if (title.Equals("This page can’t be displayed") || title.Equals("Navigation Canceled") || title.Equals("导航已取消")|| title.Equals("无法显示此页"))
				{
					this.webContent.Visibility = System.Windows.Visibility.Collapsed;
					this.NoNetwork.Visibility = Visibility.Visible;

					if (!SystemInfo.IsConnected())
					{
						this.NoInternetText.Text = "没有连接网络，请检查一下网络设置，一大波";
					}
					else
					{
						this.NoInternetText.Text = "无法链接到服务器，请稍后再试，一大波";
					}
				}
				else
				{
					this.webContent.Visibility = System.Windows.Visibility.Visible;
					if (EvritraID.IsGetUserInfoSuccess)
					{
						SetLocalStorage();
					}

					// The not-logged-in start event is reported at most once per window, on the
					// first page that loads without error.
					if (!this.reportStartEvents)
					{
						this.appInfo.AvatarPush("启动", "未登录", " ", "pctype:" + this.appInfo.MachineType);
						reportStartEvents = true;
					}
				}
			}
		}

		protected override void logoGrid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			base.logoGrid_MouseDown(sender, e);

			ReportMachineType();

			if (loginStatus.Visibility != Visibility.Visible)
			{
				// loginStatus is hidden only while logged in, so the user page is opened only for
				// a signed-in user.
				LoadURL(BaseURL + "/user/" + Session.Instance.Lenovoid + "?uid=" + Session.Instance.ID + "&token=" + Session.Instance.St + "&sn=" + Instance.appInfo.SerialNo + "&macaddress=" + Instance.appInfo.MacAddress);
				appInfo.AvatarPush("Tab切换", "用户中心", " ", " ");
			}

			if (Privilge.App.ViewModel.PrivilegeItemVM.previewTag != null)
			{
				Privilge.App.ViewModel.PrivilegeItemVM.previewTag.IsSelected = "False";
			}
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			Popup obj = GetTemplateChild("LayerMask") as Popup;
			if (obj != null)
				layerMask = obj;
			Image image = GetTemplateChild("logoImage") as Image;
			if (image != null)
				logo = image;
			TextBlock textBlock = GetTemplateChild("level") as TextBlock;
			if (textBlock != null)
				level = textBlock;
			ImageButton imageButton = GetTemplateChild("openMenu") as ImageButton;
			if (imageButton != null)
				openMenu = imageButton;


			ImageButton openStore = GetTemplateChild("openStore") as ImageButton;
			if (openStore != null)
				openStore.AddHandler(Button.MouseLeftButtonDownEvent, new MouseButtonEventHandler(openStore_MouseLeftButtonDown), true);

			ImageButton createLink = GetTemplateChild("createLink") as ImageButton;
			if (createLink != null)
				createLink.AddHandler(Button.MouseLeftButtonDownEvent, new MouseButtonEventHandler(createLink_MouseLeftButtonDown), true);

			Grid logoPanel = GetTemplateChild("logo") as Grid;
			if (logoPanel != null)
			{
				logoPanel.MouseLeftButtonDown += new MouseButtonEventHandler((object s, MouseButtonEventArgs e) =>
				{
					// A logo click starts login only while the not-logged-in text is showing and
					// the network is up.
					if (loginStatus.Text.Equals("未登录") && loginStatus.Visibility == Visibility.Visible && EvritraID != null && SystemInfo.IsConnected())
					{
						EvritraID.Login();
					}
				});
			}

			TextBlock loginTextBlock = GetTemplateChild("loginStatus") as TextBlock;
			if (loginTextBlock != null)
				this.loginStatus = loginTextBlock;

			TextBlock titleTextBlock = GetTemplateChild("title") as TextBlock;
			if (titleTextBlock != null)
				this.title = titleTextBlock;

			// Menu items are taken by position: 0 is user center, 1 is change user, 2 is exit.
			if (Menu != null)
			{ 
				if(Menu.Items.Count >0 )
				{
					MenuItem userCenter=	Menu.Items[0] as MenuItem;
					if(userCenter!=null)
					{
						userCenter.AddHandler(MenuItem.MouseLeftButtonDownEvent, new MouseButtonEventHandler(userCenter_MouseLeftButtonDown), true);
					}
					MenuItem  changeUser=Menu.Items[1] as MenuItem; 
					if(changeUser!=null)
					{
						changeUser.AddHandler(MenuItem.MouseLeftButtonDownEvent, new MouseButtonEventHandler(changeUser_MouseLeftButtonDown), true);
					}
					MenuItem  exitUser=Menu.Items[2] as MenuItem; 
					if(exitUser!=null)
					{
						exitUser.AddHandler(MenuItem.MouseLeftButtonDownEvent, new MouseButtonEventHandler(exitUser_MouseLeftButtonDown), true);
					}
				}
			}
			
		}

		private void createLink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				string shortcutPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);//获取桌面路径
				//创建一个Shell实例
				WshShell shell = new WshShell();
				IWshShortcut shortCut = (IWshShortcut)shell.CreateShortcut(shortcutPath + @"\联想特权.lnk");//创建快捷方式对象
				shortCut.TargetPath = System.AppDomain.CurrentDomain.BaseDirectory + @"\LenovoPrivilege.exe";
				shortCut.Arguments = "";
				shortCut.Description = "联想特权";
				shortCut.WorkingDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
				shortCut.IconLocation = System.AppDomain.CurrentDomain.BaseDirectory + @"\LenovoPrivilege.exe,0";
				shortCut.WindowStyle = 1;
				shortCut.Save();
				
				if(sender != null)
				{
				appInfo.AvatarPush("系统菜单" , "创建快捷方式" , " " , "");
				}
			}
			catch
			{
			}
		}

		private void openStore_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				string baseDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
				string fileName = baseDirectory + @"EvritraAppStore\EvritraAppStore.exe";

				// The store is launched, and the launch reported, only if its exe sits under the
				// app folder.
				if (File.Exists(fileName))
				{
					appInfo.AvatarPush("系统菜单" , "启动商店" , " " , "");
					System.Diagnostics.Process process = new System.Diagnostics.Process();
					process.StartInfo.FileName = fileName;
					process.Start();
				}
			}
			catch
			{

			}
		}
		public void userCenter_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			 if (SystemInfo.IsConnected())
			 {
				 LoadURL(this.BaseURL + "/user/" + Session.Instance.Lenovoid + "?uid=" + Session.Instance.ID + "&token=" + Session.Instance.St);
				 SetUserCenterSelectedStatus();
				 appInfo.AvatarPush("下拉菜单", "用户中心", " ", "");
				 if (Privilge.App.ViewModel.PrivilegeItemVM.previewTag != null)
				 {
					 Privilge.App.ViewModel.PrivilegeItemVM.previewTag.IsSelected = "False";
				 }
			 }
		}

		public void SetMouseLeaveLogoBrd()
		{
			LogoGridMoveLeave();
		}

		private void exitUser_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			EvritraID.Logout();
		}

		private void changeUser_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			ConfirmWindow confirmWin = new ConfirmWindow()
			{
				ShowInTaskbar=false,
				WindowStartupLocation = WindowStartupLocation.CenterOwner,
				Owner = this
			};
			if (confirmWin.ShowDialog() == true)
			{
				EvritraID.Logout();
				EvritraID.Login();
				appInfo.AvatarPush("下拉菜单", "账户切换", " ", "");
			}
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);
			if (this.EvritraID != null)
				this.EvritraID.dispose();

			// On the first close the shortcut is created and the flag set to 1. A null sender
			// keeps that automatic creation out of the usage report.
			if(GetRegKeyValue("CreateShortcut")==0)
			{
				createLink_MouseLeftButtonDown(null,null);
				CreateRegistryKey("CreateShortcut");//运行过一次后将创建快捷方式属性置1
			}
		}

		private void ReportMachineType()
		{
			// The machine type is reported once per user, guarded by the same registry flag
			// pattern as the shortcut.
			if(GetRegKeyValue("ReportMachineType") == 0)
			{
				appInfo.AvatarPush("机型", appInfo.MachineType, " ", "");
				CreateRegistryKey("ReportMachineType");
			}
		}

		private void reload_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (SystemInfo.IsConnected())
			{
				InitContent();
			}
		}
		#region windowproc

		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			switch (msg)
			{
				case WM_SETTINGCHANGE:
					// A setting change whose wParam is icon vertical spacing re-maximizes the
					// window.
					if (wParam.ToInt32() == SPI_ICONVERTICALSPACING)
					{
						this.WindowState = System.Windows.WindowState.Maximized;
					}
					break;
				// WM_APP is 1124 here. Its wParam holds the task state and lParam the task id.
				case WM_APP:
					this.ExecuteTaskCallBack(wParam, lParam);
					break;
				default:
					break;
			}
			return IntPtr.Zero;
		}

		/// <summary>
		/// 系统执行任务结果回调
		/// </summary>
		/// <param name="executestate">任务执行状态，1表示成功，0失败执行状态码</param>
		/// <param name="taskid">任务描述，成功返回任务id,失败返回失败原因msg</param>
		private void ExecuteTaskCallBack(IntPtr executestate, IntPtr taskid)
		{
			//根据executestate返回值判断下面返回值taskid
			LogHelper.Info("任务执行状态：" + executestate.ToInt32());
			LogHelper.Info("任务ID:" + taskid.ToInt32());
			// Only state 1 is passed on to the page. Other states are only logged.
			if (executestate.ToInt32() == 1)
			{
				//执行任务成功
				ReturnExecuteTaskResult(taskid.ToString());
			}
		}

		private void CustomWindow_Loaded(object sender, RoutedEventArgs e)
		{
			WindowInteropHelper helper = new WindowInteropHelper(this);
			this.wpfHwnd = helper.Handle;
			HwndSource hWndSource = HwndSource.FromHwnd(wpfHwnd);
			// The hook needs the window handle, which exists by the time Loaded runs.
			hWndSource.AddHook(new HwndSourceHook(WndProc));

			//第一次运行弹出欢迎页面
			if (SystemInfo.IsConnected())
			{
				if (GetRegKeyValue("FirstLaunch")==0)
				{
					WelcomeWindow welcome = new WelcomeWindow(this.BaseURL)
					{
						Owner = this,
					};
					welcome.Show();
				}
			}
			// FirstLaunch is set even when offline, so the welcome page appears only if the first
			// launch had a connection.
			CreateRegistryKey("FirstLaunch");
		}

			//获取注册表键值
		private int GetRegKeyValue(string subKey)
		{
			int regValue = 0;
			try
			{
				string subpath = @"SOFTWARE\Evritra\PCManager\EvritraPrivilege";
				RegistryKey regRoot = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32);
				RegistryKey regKey = regRoot.OpenSubKey(subpath, true);
				if (regKey == null)
				{
					regValue = 0;
				}
				else
				{
					// Returns 0 when the key or value is missing or not an integer, since each of
					// those paths ends in 0 or in the catch.
					regValue = int.Parse(regKey.GetValue(subKey).ToString());
				}
			}
			catch (Exception ex)
			{
				LogHelper.Info(ex.Message);
			}

			return regValue;
		}

		private void CreateRegistryKey(string subKey)
		{
			RegistryKey hkcu = Registry.CurrentUser;
			try
			{
				string subpath = @"SoftWare\Evritra\PCManager\EvritraPrivilege";
				RegistryKey regRoot = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32);
				RegistryKey regKey = regRoot.OpenSubKey(subpath, true);
				if (regKey == null)
				{
					regKey = hkcu.CreateSubKey("SoftWare\\Evritra\\PCManager\\EvritraPrivilege");
					regKey.SetValue(subKey, 1, RegistryValueKind.DWord);
				}
				else
				{
					object obj = regKey.GetValue(subKey, null);
					// The cast expects the value to be a DWORD. A flag that is already nonzero is
					// left unchanged.
					if (obj == null || (Int32)obj == 0)
					{
						regKey.SetValue(subKey, 1, RegistryValueKind.DWord);
					}
				}
			}
			catch (Exception ex)
			{
				LogHelper.Info(ex.Message);
			}
		}

		public void ReturnExecuteTaskResult(string Id)
		{
			try
			{
				webContent.InvokeScript("ReturnExecuteTaskResult", new object[] { Id });
			}
			catch (Exception ex)
			{
				LogHelper.Info(ex.Message);
			}
		}

		public void DisplayLoadFailedPage()
		{
			this.webContent.Visibility = System.Windows.Visibility.Collapsed;
			this.NoNetwork.Visibility = Visibility.Visible;
		}
		#endregion   
		
	}
}
