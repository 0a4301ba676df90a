using System.Collections.Generic;

namespace ObsaDex.CloudServices.Api.Apis.Library.Model
{
    public class Job
    {
        public string JobId { get; set; }

        public string Status { get; set; }

        /// <summary>
        /// The publishes that the job made, once it has made them.
        /// </summary>
        public List<string> PublishIds { get; set; }
    }
}
