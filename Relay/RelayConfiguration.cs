/*
 * Locates the uploader service's registry key and the plug-in's local folders. The folders lie
 * under local application data and are created when missing.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace Relay
{
    public static class RelayConfiguration
    {
        private const string RelayUploaderServiceRegKey = @"SYSTEM\CurrentControlSet\Services\RelayUploaderService";

        /// <summary>
        /// The uploader service's key under HKLM, or null when the service is not installed.
        /// </summary>
        public static RegistryKey GetRelayUploaderServiceRegKey()
        {
            return Registry.LocalMachine.OpenSubKey(RelayUploaderServiceRegKey);
        }

        public static string GetLocalAppPath()
        {
            return CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ObsaDex", "Relay"));
        }

        /// <summary>
        /// Where JobXmlFactory copies each file of an upload job.
        /// </summary>
        public static string GetLocalAppRecordingsPath()
        {
            return CreateDirectory(Path.Combine(GetLocalAppPath(), "Recordings"));
        }

        private static string CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
