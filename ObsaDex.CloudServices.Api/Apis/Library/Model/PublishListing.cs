using System.Collections.Generic;

namespace ObsaDex.CloudServices.Api.Apis.Library.Model
{
    public class PublishListing
    {
        /// <summary>
        /// The start index of the next page, or null on the last page.
        /// </summary>
        public int? NextPageStartIndex { get; set; }

        public List<PublishSummary> Publishes { get; set; }
    }
}
