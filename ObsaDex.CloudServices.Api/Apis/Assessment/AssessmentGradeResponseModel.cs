/*
 * Groups a set of assessment instances under one identifier, in the form that AssessmentResponses
 * queries.
 */
using System.Collections.Generic;

namespace ObsaDex.CloudServices.Api.Apis.Assessment
{
    public class AssessmentGradeResponseModel
    {
        public string Identifier { get; set; }

        public List<AssessmentInstance> Instances { get; set; }
    }
}
