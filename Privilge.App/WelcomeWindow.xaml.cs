/*
 * Hosts two embedded browsers, one showing a welcome page whose URL carries the machine type and
 * one showing a coin-usage page, both built from a base URL passed to the constructor. The pages
 * are loaded through WebBrowserZoomInvoker once the window has loaded, and each browser is given a
 * ScriptObject for its page scripts. The window closes itself when MainWindow raises its login
 * event, when starting a load throws, or when a loaded page has one of four known error titles, in
 * which case MainWindow is asked to show its load-failure page. ViewCoinUsage and
 * CloseViewCoinUsage switch which of two grids is visible. The constructor needs
 * MainWindow.Instance to be already set.
 */
using System;
using mshtml;
using System.Windows;
using System.Windows.Controls;
using Privilge.UI.Presentation;

namespace Privilge.App
{
    /// <summary>
    /// Interaction logic for WelcomeWindow.xaml
    /// </summary>
    public partial class WelcomeWindow : Window
    {
        private string UrlBase;
        private string UrlWel;
        private string UrlLogined;
        private string UrlCoinUsage;
        /// <summary>
        /// Holds the most recently constructed window; OnClosed does not reset it.
        /// </summary>
        public static WelcomeWindow Instance;
        public WelcomeWindow(string urlBase)
        {
            InitializeComponent();
            this.UrlBase = urlBase;
            // For a base URL B and machine type T this gives B/welcome?pctype=T.
            this.UrlWel = this.UrlBase + "/welcome?pctype=" + MainWindow.Instance.appInfo.MachineType;
            this.UrlLogined = this.UrlBase + "/logined";
            this.UrlCoinUsage = this.UrlBase + "/moneyUsage";

            // Subscribed here and removed in OnClosed.
            MainWindow.Instance.OnLoginEvent += Instance_OnLoginEvent;
            Instance = this;
        }

      void LoadURL(string strURL)
        {
            // An empty URL is skipped without loading anything.
            if (strURL.Length > 0)
            {
                try
                {
                    WebBrowserZoomInvoker zoomInvoker = new WebBrowserZoomInvoker(wbrLogin) { URL = strURL };
                    zoomInvoker.AddZoomInvoker();
                }
                catch (System.Exception)
                {
                    // Any exception while setting up the load closes the whole window rather than
                    // leaving a blank browser.
                    this.Close();
                }
            }
        }

      void LoadCoinURL(string strURL)
      {
          if (strURL.Length > 0)
          {
              try
              {
                  WebBrowserZoomInvoker zoomInvoker = new WebBrowserZoomInvoker(wbrViewCoin) { URL = strURL };
                  zoomInvoker.AddZoomInvoker();
              }
              catch (System.Exception)
              {
                  this.Close();
              }
          }
      }
        private void Instance_OnLoginEvent()
        {
            // The login event may arrive off the UI thread, so both closing calls are marshalled
            // to the dispatcher.
            this.Dispatcher.Invoke(() => { this.Close(); });
            this.Dispatcher.Invoke(() => { CloseWindow(); });
        }
        protected override void OnClosed(EventArgs e)
        {
            MainWindow.Instance.OnLoginEvent -= Instance_OnLoginEvent;
            base.OnClosed(e);
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadURL(this.UrlWel);
            LoadCoinURL(this.UrlCoinUsage);
            // Both browsers get their own ScriptObject instance.
            wbrViewCoin.ObjectForScripting = new ScriptObject();
            wbrLogin.ObjectForScripting = new ScriptObject();
        }
        public void CloseWindow()
        {
            this.Close();
        }

        public void ViewCoinUsage()
        {
            this.grdLogin.Visibility = Visibility.Hidden;
            // Shows the coin-usage grid in place of the login grid; CloseViewCoinUsage reverses
            // the swap.
            this.grdView.Visibility = Visibility.Visible;
        }

        public void CloseViewCoinUsage()
        {
            this.grdLogin.Visibility = Visibility.Visible;
            this.grdView.Visibility = Visibility.Hidden;
        }

        private void wbrLogin_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            HTMLDocument doc = wbrLogin.Document as HTMLDocument;
            string title = doc.title;
            // The title is compared exactly against English and Chinese error-page titles, so any
            // other wording is treated as a successful load.
            if (title.Equals("This page can’t be displayed") || title.Equals("Navigation Canceled") || title.Equals("导航已取消") || title.Equals("无法显示此页"))
            {
                // The window is closed before MainWindow is told to display its failure page.
                this.Close();
                MainWindow.Instance.DisplayLoadFailedPage();
                return;
            }
            // Hides scrolling on both the document element and the body so the page fits the
            // embedded browser.
            doc.documentElement.style.overflow = "hidden";
            doc.body.setAttribute("scroll", "no", 1);
        }

        private void wbrViewCoin_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            HTMLDocument doc = wbrViewCoin.Document as HTMLDocument;
            string title = doc.title;
            if (title.Equals("This page can’t be displayed") || title.Equals("Navigation Canceled") || title.Equals("导航已取消") || title.Equals("无法显示此页"))
            {
                this.Close();
                MainWindow.Instance.DisplayLoadFailedPage();
                return;
            }
            doc.documentElement.style.overflow = "hidden";
            doc.body.setAttribute("scroll", "no", 1);
        }
    }
}
