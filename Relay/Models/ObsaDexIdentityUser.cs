/*
 * Identity data holding the OAuth token, display name and email. XmlRoot maps it to an
 * IdentityInformation element with no namespace.
 */
using System;
using System.Xml.Serialization;

namespace Relay.Models
{
    [Serializable]
    [XmlRoot(Namespace = "", ElementName = "IdentityInformation")]
    public class ObsaDexIdentityUser
    {
        public string Token { get; set; }
        public string DisplayName { get; set; }
        public string Email { get; set; }
    }
}
