/*
 * The wire form of PublishListing. Each summary here still carries PublishType as a string.
 */
using System.Collections.Generic;

namespace ObsaDex.CloudServices.Api.Apis.Library.Model
{
    public class PublishListingResponseModel
    {
        public int? NextPageStartIndex { get; set; }

        public List<PublishSummaryResponseModel> Publishes { get; set; }
    }
}
