namespace Privilge.UI.Presentation
{
    using System;
    using System.Windows.Controls;

    /// <summary>
    /// Navigates a WebBrowser to URL.
    /// </summary>
    public class WebBrowserZoomInvoker
    {
        private WebBrowser browser;

        public WebBrowserZoomInvoker(WebBrowser browser)
        {
            this.browser = browser;
        }

        public string URL { get; set; }

        public void AddZoomInvoker()
        {
            this.browser.Navigate(new Uri(this.URL, UriKind.RelativeOrAbsolute));
        }
    }
}
