/*
 * A destination in typed form. It has the same fields as DestinationResponseModel, except that
 * ValidActions and DestinationType hold enum values here, with the raw type string kept
 * separately.
 */
using System.Collections.Generic;

namespace ObsaDex.CloudServices.Api.Apis.Library.Model
{
    public class Destination
    {
        public string DestinationId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string AccountName { get; set; }

        public string Logo { get; set; }

        /// <summary>
        /// The field is unsigned, so it cannot be negative, and it reads 0 when left unset. The
        /// same holds for BannerLogoScaleFactor.
        /// </summary>
        public uint LogoScaleFactor { get; set; }

        public string BannerLogo { get; set; }

        public uint BannerLogoScaleFactor { get; set; }

        public List<DestinationAction> ValidActions { get; set; }

        /// <summary>
        /// Destination-specific values, such as destinationUrl and teamId of a Relay destination.
        /// </summary>
        public Dictionary<string, string> Attributes { get; set; }

        public DestinationType DestinationType { get; set; }

        /// <summary>
        /// Holds a string alongside the DestinationType enum, which has only the values Unknown,
        /// Library and Relay.
        /// </summary>
        public string DestinationTypeRawValue { get; set; }
    }
}
