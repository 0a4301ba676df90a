/*
 * Result of creating an assessment; AssessmentModel's constructor copies its id and both links.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Assessment
{
    public class CreateAssessmentResponseModel 
    {
        public Uri EditUrl { get; set; }

        public Uri ResultsUrl { get; set; }

        public string Id { get; set; }
    }
}
