/*
 * Reads the registration key from a file under the common application data folder and caches it
 * for the process. The folder is a fixed vendor subfolder plus a name built from the running
 * process's major product version. Any failure is logged, and the getter then returns whatever is
 * cached, possibly null.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;


namespace Relay.Models
{
    public static class SnagitProductKey
    {
        private static string _productKey;

        public static string ProductKey
        {
            get
            {
                try
                {
                    // The lookup repeats on every read until a non-empty key has been found.
                    if (string.IsNullOrEmpty(_productKey))
                    {
                        var obsaDexFolder = Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ObsaDex");
                        var snagitFolder = "Snagit " + System.Diagnostics.Process.GetCurrentProcess().
                                                           MainModule.FileVersionInfo.ProductVersion.Split('.')[0];
                        var snagit10or11Folder = Path.Combine(obsaDexFolder, snagitFolder);

                        var registrationInfoFile = Path.Combine(snagit10or11Folder, "RegInfo.ini");
                        if(!File.Exists(registrationInfoFile))
                            registrationInfoFile = Path.Combine(snagit10or11Folder, "RegInfo.txt");

                        if (File.Exists(registrationInfoFile))
                        {
                            var registrationKeyString =
                                File.ReadAllLines(registrationInfoFile).FirstOrDefault(line => line.StartsWith("RegistrationKey"));
                            if (registrationKeyString != null)
                                _productKey = registrationKeyString.Split('=')[1];
                        }
                    }
                }
                catch (Exception ex)
                {
                    RelayLogEvent.SendToEventLog(ex, EventLogEntryType.Error);
                    Console.WriteLine(ex);
                }
                return _productKey;
            }
        }
    }
}
