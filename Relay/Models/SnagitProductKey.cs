/*
 * Reads the registration key from a file under the common application data folder and caches it in
 * a static field for the process. The folder name comes from the host executable's major version,
 * so the file read depends on which program loads this code.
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
                    //only need to read the key once for a given run, should not change...
                    if (string.IsNullOrEmpty(_productKey))
                    {
                        var commonAppDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                        // A product version of 12.2.1 splits to 12, which follows the fixed name
                        // prefix to form the folder name.
                        var programName = "Snagit " + Process.GetCurrentProcess().MainModule.FileVersionInfo.ProductVersion.Split('.')[0];
                        var snagitPath = Path.Combine(commonAppDataFolderPath, @"ObsaDex");
                        snagitPath = Path.Combine(snagitPath, programName);
                        var regInfoFile = Path.Combine(snagitPath, "RegInfo.ini");
                        //Snagit 11.3 used the .txt extension; Snagit 12.2 uses the .ini extension.
                        if (!File.Exists(regInfoFile))
                        {
                            regInfoFile = Path.Combine(snagitPath, "RegInfo.txt");
                        }
                        if (File.Exists(regInfoFile))
                        {
                            var registrationKeyLine = File.ReadAllLines(regInfoFile).FirstOrDefault(line => line.StartsWith("RegistrationKey"));
                            if (registrationKeyLine != null)
                            {
                                // Takes the text between the first and second equals sign, so
                                // RegistrationKey=ABC gives ABC. A line without an equals sign
                                // throws and is caught below.
                                _productKey = registrationKeyLine.Split('=')[1];
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Failures are logged and swallowed, and the getter returns whatever is
                    // cached, possibly null. A failed lookup leaves the cache empty, so the next
                    // get searches again.
                    RelayLogEvent.SendToEventLog(exception, EventLogEntryType.Error);
                    Console.WriteLine(exception);
                }
                return _productKey;
            }
        }
    }
}
