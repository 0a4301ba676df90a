/*
 * Helpers for the call signature (URL encoding and hex), for the host's protected token file and
 * for placing WPF windows over the host's native window.
 */
using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Interop;

namespace Relay
{
    public static class Extensions
    {
        public static string UrlEncode(this string value)
        {
            return WebUtility.UrlEncode(value);
        }

        /// <summary>
        /// Two lowercase hex digits per byte, so { 0x0A, 0xFF } gives "0aff".
        /// </summary>
        public static string ToHexString(this byte[] bytes)
        {
            var hex = new StringBuilder(bytes.Length * 2);
            foreach (var b in bytes)
            {
                hex.Append(b.ToString("x2"));
            }
            return hex.ToString();
        }

        /// <summary>
        /// Decrypts data protected for the current user and reads it as UTF-8 text.
        /// </summary>
        public static string Unprotect(this byte[] protectedData)
        {
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(protectedData, null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// Makes the native host window the owner of the WPF window and centres the window on it.
        /// </summary>
        public static void CenterWindowInNonWPFParent(IntPtr parentHwnd, Window window)
        {
            new WindowInteropHelper(window) { Owner = parentHwnd };
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
