/*
 * XML form of an identity, rooted at an IdentityInformation element with no namespace. Each
 * property maps to a child element of the same name.
 */
using System;
using System.Xml.Serialization;


namespace Relay.Models
{
    [Serializable]
    [XmlRoot(Namespace="", ElementName="IdentityInformation")]
    public class ObsaDexIdentityUser
    {
        public string Token { get; set; }
        public string DisplayName { get; set; }
        public string Email { get; set; }
    }
}
