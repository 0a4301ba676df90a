/*
 * Fills a WebBrowser2 control with local HTML while a sign-in page loads. The constructor hooks
 * the navigation events, so it must run before Show. Show writes the connecting page, and any
 * navigation error, or a navigation to one fixed sentinel URL, replaces it with the error page.
 */
namespace Relay.Custom_Controls
{
    public class LoadingSpinnerWebpage
    {
        private readonly string _loginUrl;
        private readonly WebBrowser2 _browser;

        public LoadingSpinnerWebpage(string loginURL, WebBrowser2 browser)
        {
            _loginUrl = loginURL;
            _browser = browser;

            _browser.NavigateError += OnNavigateError;
            _browser.BeforeNavigate2 += OnBeforeNavigate2;
        }

        public void Show()
        {
            ShowConnectingToServerPage();
        }

        private void OnBeforeNavigate2(object pDisp, WebBrowserBeforeNavigate2EventArgs args)
        {
            // This is an exact, case-sensitive match on the whole URL, and other navigations are
            // left alone.
            if (args.Url == "http://www.obsadex.com/?relayservernotavailable")
            {
                ShowErrorConnectingToServerPage();
            }
        }

        private void OnNavigateError(object pDisp, WebBrowserNavigateErrorEventArgs args)
        {
            ShowErrorConnectingToServerPage();
        }

        private void ShowErrorConnectingToServerPage()
        {
            LoadCustomWebPage(Properties.Resources.errorconnecting);
        }

        private void ShowConnectingToServerPage()
        {
            // Every occurrence of the marker token in the page is replaced by the login URL.
            var connectingAnimation = Properties.Resources.connecting.Replace( "REPLACE_THIS_TEXT_WITH_LINK_TO_SIGNIN_MTL", _loginUrl);
            LoadCustomWebPage(connectingAnimation);
        }

        private void LoadCustomWebPage(string webpage)
        {
            _browser.DocumentText = webpage;
        }
    }
}
