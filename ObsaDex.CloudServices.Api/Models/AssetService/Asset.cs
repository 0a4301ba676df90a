/*
 * A data contract for an asset record. Because the class carries [DataContract], only members
 * marked DataMember are serialized, each under the name its attribute gives.
 */
using System;
using System.Runtime.Serialization;

namespace ObsaDex.CloudServices.Api.Models.AssetService
{
    [DataContract]
    public class Asset
    {
        [DataMember(Name="AssetKey")]
        public string AssetKey { get; set; }

        [DataMember(Name="CollectionName")]
        public string CollectionName { get; set; }

        [DataMember(Name="Content")]
        public string Content { get; set; }

        [DataMember(Name="IsTextContent")]
        public bool IsTextContent { get; set; }

        [DataMember(Name="Name")]
        public string Name { get; set; }

        /// <summary>
        /// Serialized as Start rather than StartDate, just as EndDate is serialized as End.
        /// Renaming the property does not change the wire name, but changing the attribute's Name
        /// does.
        /// </summary>
        [DataMember(Name="Start")]
        public DateTime StartDate { get; set; }

        [DataMember(Name="End")]
        public DateTime EndDate { get; set; }
    }
}
