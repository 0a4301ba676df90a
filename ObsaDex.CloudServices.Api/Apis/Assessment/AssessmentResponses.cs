/*
 * Queries a fixed list of grade responses: it picks the groups whose first instance matches a
 * given email or id, and flattens their instances into one list.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObsaDex.CloudServices.Api.Apis.Assessment
{
    public class AssessmentResponses
    {
        private readonly List<AssessmentGradeResponseModel> _assessmentResponses;

        public AssessmentResponses(List<AssessmentGradeResponseModel> assessmentResponses)
        {
            _assessmentResponses = assessmentResponses;
        }

        public List<AssessmentInstance> GetResponsesByEmail(string email)
        {
            // Only the first instance decides whether a group matches; once it does, all of that
            // group's instances are returned, even if later ones carry another email. Groups with
            // no instances are skipped.
            return _assessmentResponses.Where(a => a.Instances.Any() && a.Instances.First().Email == email).SelectMany(a => a.Instances).ToList();
        }

        public List<AssessmentInstance> GetResponsesByObsaDexId(string tscId)
        {
            return _assessmentResponses.Where(a => a.Instances.Any() && a.Instances.First().ObsaDexId == tscId).SelectMany(a => a.Instances).ToList();
        }

        public IEnumerable<string> GetIdentifiers()
        {
            return _assessmentResponses.Select(assessmentGradeResponseModel => assessmentGradeResponseModel.Identifier).ToList();
        }
    }
}
