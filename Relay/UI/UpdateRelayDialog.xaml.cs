/*
 * Shows the configured server link. A click opens the endpoint in the default browser with
 * rest.ashx replaced by clientdownload.aspx, or unchanged if it has no rest.ashx.
 */
using System.Diagnostics;
using System.Windows;
using Relay.Services;

namespace Relay.UI
{
    public partial class UpdateRelayDialog
    {
        public UpdateRelayDialog()
        {
            InitializeComponent();
            var uploaderConfig = new UploaderConfig();
            LinkLabel.Text = uploaderConfig.EndpointForHyperlink;
        }

        private void OnLinkClicked(object sender, RoutedEventArgs e)
        {
            var config = new UploaderConfig();
            Process.Start(config.Endpoint.Replace("rest.ashx", "clientdownload.aspx"));
        }
    }
}
