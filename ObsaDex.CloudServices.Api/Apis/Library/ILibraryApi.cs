/*
 * Declares the calls a library client makes: list the user's destinations, put a file into
 * destinations, page through and read publishes, poll a job and remove a destination.
 * PutFileInDestinationAsync yields a job id for GetJobAsync, and a later page of
 * ListPublishesAsync is requested by passing NextPageStartIndex back as StartIndex.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api.Apis.Library.Model;

namespace ObsaDex.CloudServices.Api.Apis.Library
{
    public interface ILibraryApi
    {
        uint AssetScaleFactor { get; set; }

        Task<List<Destination>> GetUserDestinationsAsync();
        /// <summary>
        /// A call with no arguments binds to the parameterless overload above rather than to either
        /// params overload. C# prefers a candidate that applies in normal form over one that
        /// applies only in expanded form.
        /// </summary>
        Task<List<Destination>> GetUserDestinationsAsync(params DestinationAction[] requiredSupportedActions);
        Task<List<Destination>> GetUserDestinationsAsync(params DestinationType[] destinationTypes);
        Task<List<Destination>> GetUserDestinationsAsync(IEnumerable<DestinationAction> requiredSupportedActions, IEnumerable<DestinationType> destinationTypes);
        Task<PutFileResponse> PutFileInDestinationAsync(PutFileRequest request);
        Task<PublishListing> ListPublishesAsync(string destinationId);
        Task<PublishListing> ListPublishesAsync(string destinationId, LibraryApiPaginationOption pagination);
        Task<PublishListing> ListPublishesAsync(string destinationId, string folder);
        Task<PublishListing> ListPublishesAsync(string destinationId, string folder, LibraryApiPaginationOption pagination);
        Task<PublishDetail> GetPublishAsync(string destinationId, string publishId);
        Task<Job> GetJobAsync(string jobId);
        Task<bool> RemoveDestinationAsync(string destinationId);
    }
}
