/*
 * Carries the arguments of a BeforeNavigate2 browser event to managed handlers. All values come
 * from the constructor and stay settable, Cancel included, so a handler can overwrite them.
 * LoadingSpinnerWebpage only reads Url.
 */
#pragma warning disable 108

using System;

namespace Relay.Custom_Controls
{
    public class WebBrowserBeforeNavigate2EventArgs : EventArgs
    {
        public WebBrowserBeforeNavigate2EventArgs(string url, int flags, string targetFrameName, object postData, string headers, bool cancel)
        {
            Url = url;
            Flags = flags;
            TargetFrameName = targetFrameName;
            PostData = postData;
            Headers = headers;
            Cancel = cancel;
        }

        public string Url { get; set; }
        public int Flags { get; set; }
        public string TargetFrameName { get; set; }
        public object PostData { get; set; }
        public string Headers { get; set; }
        public bool Cancel { get; set; }
    }
}
#pragma warning restore 108
