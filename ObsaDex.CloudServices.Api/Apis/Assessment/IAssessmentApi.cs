/*
 * Declares asynchronous assessment operations addressed by string ids. Fetch, create, delete and
 * transfer-ownership calls are grouped together; creation takes a model and returns a response
 * model, while deletion takes a keepAnalytics flag and returns a bool.
 */
using System.Threading.Tasks;

using ObsaDex.CloudServices.Api.Models;

namespace ObsaDex.CloudServices.Api.Apis.Assessment
{
    public interface IAssessmentApi
    {
        Task<AssessmentModel> GetAssessmentAsync(string assessmentId);

        Task<AssessmentResponses> GetAssessmentResponsesAsync(string assessmentId);

        Task<AnalyticsReportResponse> GetAnalyticsReportAsync(string id);

        Task<CreateAssessmentResponseModel> CreateAssessmentAsync(CreateAssessmentModel createAssessmentModel);

        Task<bool> DeleteAssessmentAsync(string assessmentId, bool keepAnalytics);

        Task TransferAssessmentOwnershipAsync(string assessmentId, string newOwnerObsaDexId);
    }
}
