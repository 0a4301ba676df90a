/*
 * Carries a list of PublishRequest entries, so one call can publish to several destinations.
 */
using System.Collections.Generic;

namespace ObsaDex.CloudServices.Api.Apis.Library.Model
{
    public class PutFileRequest
    {
        public List<PublishRequest> PublishRequests { get; set; }
    }
}
