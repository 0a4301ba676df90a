/*
 * Holds destination fields in their wire form. ValidActions and DestinationType are plain strings
 * here, whereas Destination holds them as the DestinationAction and DestinationType enums.
 */
using System.Collections.Generic;

namespace ObsaDex.CloudServices.Api.Apis.Library.Model
{
    public class DestinationResponseModel
    {
        public string DestinationId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string AccountName { get; set; }

        public string Logo { get; set; }

        public uint LogoScaleFactor { get; set; }

        public string BannerLogo { get; set; }

        public uint BannerLogoScaleFactor { get; set; }

        public List<string> ValidActions { get; set; }

        public Dictionary<string, string> Attributes { get; set; }

        /// <summary>
        /// The string counterpart of the Destination.DestinationType enum and of
        /// Destination.DestinationTypeRawValue.
        /// </summary>
        public string DestinationType { get; set; }
    }
}
