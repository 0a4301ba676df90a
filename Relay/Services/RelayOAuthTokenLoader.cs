/*
 * Lazily loads the signed-in identity from a fixed file under local AppData. The file's bytes go
 * through Unprotect, and the resulting XML is deserialized. Every read attempt deletes the file,
 * whether or not it was found or parsed. The first successful result is cached, and until one
 * succeeds each access of ObsaDexIdentityUser tries again.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Relay.Models;

namespace Relay.Services
{
    public class RelayOAuthTokenLoader : IRelayOAuthTokenLoader
    {
        private ObsaDexIdentityUser _obsaDexIdentityUser;

        public ObsaDexIdentityUser ObsaDexIdentityUser
        {
            get
            {
                // Returns null when no user could be read. Once a user is cached, the file is not
                // read again.
                if (_obsaDexIdentityUser == null)
                {
                    ReadObsaDexIdentityUser();
                }
                return _obsaDexIdentityUser;
            }
        }

        private void ReadObsaDexIdentityUser()
        {
            ObsaDexIdentityUser obsaDexIdentityUser = null;

            var protectedCloudDataFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ObsaDex", "Snagit", "{C1B6459E-3DAB-4E81-94DC-69729ADD3CC6}");

            try
            {
                if (File.Exists(protectedCloudDataFilePath))
                {
                    var cloudDataAsString = File.ReadAllBytes(protectedCloudDataFilePath).Unprotect();

                    if (!string.IsNullOrWhiteSpace(cloudDataAsString))
                    {
                        var formatter = new XmlSerializer(typeof(ObsaDexIdentityUser));
                        using (TextReader textReader = new StringReader(cloudDataAsString))
                        {
                            obsaDexIdentityUser = formatter.Deserialize(textReader) as ObsaDexIdentityUser;
                        }
                    }
                }
            }
            finally
            {
                File.Delete(protectedCloudDataFilePath);
            }

            if (obsaDexIdentityUser != null)
            {
                _obsaDexIdentityUser = obsaDexIdentityUser;
            }
        }
    }
}
