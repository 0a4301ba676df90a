/*
 * Shows the user what went wrong in a call to the Relay server.
 */
using System.Net;
using System.Windows;
using Relay.Properties;

namespace Relay
{
    public static class Utils
    {
        /// <summary>
        /// A server that answered with an error gets its own message; one that could not be reached
        /// gets the advice to check the uploader and the network.
        /// </summary>
        public static void DisplayWebExceptionErrorMessage(WebException exception)
        {
            var message = exception.Status == WebExceptionStatus.ProtocolError ? exception.Message : Resources.STATUS_RELAYNOTINSTALLED_CORRECTLY;
            MessageBox.Show(message, Resources.OutputName, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
