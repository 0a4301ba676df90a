/*
 * Declares capture listing, detail, publish and delete operations, each offered both without and
 * with a leading obsaDexId argument. Listing has further overloads that take a
 * CapturesApiPaginationOption. Deletion reports its outcome as a bool, and publishing returns a
 * CapturePublishResponse.
 */
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api.Apis.Library.Model;

namespace ObsaDex.CloudServices.Api.Apis.Library
{
    public interface ICapturesApi
    {
        Task<CaptureListing> ListCapturesAsync();
        Task<CaptureListing> ListCapturesAsync(CapturesApiPaginationOption pagination);
        Task<CaptureListing> ListCapturesAsync(string obsaDexId);
        Task<CaptureListing> ListCapturesAsync(string obsaDexId, CapturesApiPaginationOption pagination);
        Task<CaptureDetail> GetCaptureDetailAsync(string publishId);
        Task<CaptureDetail> GetCaptureDetailAsync(string obsaDexId, string publishId);
        Task<CapturePublishResponse> PublishCapturesAsync(CapturePublishRequest request);
        Task<CapturePublishResponse> PublishCapturesAsync(string obsaDexId, CapturePublishRequest request);
        Task<bool> DeleteCaptureAsync(string publishId);
        Task<bool> DeleteCaptureAsync(string obsaDexId, string publishId);
    }
}
