/*
 * Client for the v2 project endpoints: reading one or many projects, and creating, updating,
 * deleting and retitling them. Each method builds a RestRequest for the RestClient inherited from
 * BaseApi, which the constructor sets up with the token provider, config and "v2". Each passes the
 * typed response to ReturnOrThrow along with the single status code that counts as success. The
 * request is sent as soon as a method is called, and the returned task completes with the
 * continuation's result.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using RestSharp.Portable;
using ObsaDex.CloudServices.Sdk.Common;
using ObsaDex.CloudServices.Api.OAuth;
using HttpMethod = System.Net.Http.HttpMethod;
namespace ObsaDex.CloudServices.Api.Apis.WebAssembly
{
    public class WebAssemblyApi : BaseApi, IWebAssemblyApi
    {
        public WebAssemblyApi(IOauth2AccessTokenProvider accessTokenProvider, ApiConfig config) : base(accessTokenProvider, config, "v2", true)
        {
        }

        public Task<ProjectResponse> GetProjectAsync(string identifier)
        {
            // Only this method checks its identifier; the update, delete and title methods send
            // whatever they are given.
            if (string.IsNullOrWhiteSpace(identifier))
            {
                throw new System.ArgumentException("Identifier must be supplied to request a project.", nameof(identifier));
            }

            // The doubled braces render literal braces, giving the template projects/{identifier},
            // which AddUrlSegment then fills; e.g. id 42 gives projects/42.
            var request = new RestRequest($"projects/{{{nameof(identifier)}}}", HttpMethod.Get);

            request.AddUrlSegment(nameof(identifier), identifier);

            return RestClient.ExecuteAsync<ProjectResponse>(request)
                .ContinueAndPropagateExceptions(result => result.ReturnOrThrow(HttpStatusCode.OK));
        }

        public Task<IEnumerable<ProjectResponse>> GetProjectsAsync()
        {
            var request = new RestRequest("projects", HttpMethod.Get);

            // The list arrives wrapped in an ODataResponse, and ReturnOrThrow yields from it the
            // IEnumerable this method returns.
            return RestClient.ExecuteAsync<ODataResponse<List<ProjectResponse>>>(request)
                .ContinueAndPropagateExceptions(result => result.ReturnOrThrow(HttpStatusCode.OK));
        }

        public Task<IEnumerable<ProjectResponse>> GetProjectsAsync(string odataParameters)
        {
            // The OData text is appended after ? as given, without encoding. Callers therefore
            // pass a ready query: $top=5 gives projects?$top=5, and an empty string requests
            // projects?.
            var request = new RestRequest($"projects?{odataParameters}", HttpMethod.Get);

            return RestClient.ExecuteAsync<ODataResponse<List<ProjectResponse>>>(request)
                .ContinueAndPropagateExceptions(result => result.ReturnOrThrow(HttpStatusCode.OK));
        }

        public Task<ProjectResponse> CreateProjectAsync(ProjectCreationParameters projectCreationParameters)
        {
            var request = new RestRequest("projects", HttpMethod.Post);

            request.AddJsonBody(projectCreationParameters);

            // The hint travels in the JSON body and, when not blank, also as a header; a null hint
            // is omitted from both.
            if (!string.IsNullOrWhiteSpace(projectCreationParameters.MultiplexingHint))
            {
                request.AddHeader("tscmultiplexinghint", projectCreationParameters.MultiplexingHint);
            }

            // Creation counts as success only with 201 Created.
            return RestClient.ExecuteAsync<ProjectResponse>(request)
                .ContinueAndPropagateExceptions(result => result.ReturnOrThrow(HttpStatusCode.Created));
        }

        public Task<ProjectResponse> UpdateProjectAsync(string identifier, ProjectUpdateRequest projectUpdateParameter)
        {
            // Under HTTP If-Match rules, "*" matches any current version of the resource, so this
            // overload updates without a concurrency check.
            return UpdateProjectAsync(identifier, "*", projectUpdateParameter);
        }

        public Task<ProjectResponse> UpdateProjectAsync(string identifier, string eTag, ProjectUpdateRequest projectUpdateParameter)
        {
            var request = new RestRequest("projects/{identifier}", HttpMethod.Put);

            request.AddUrlSegment(nameof(identifier), identifier);

            // If-Match is added as a raw header parameter with ValidateOnAdd off, skipping the
            // check the library otherwise runs when the parameter is added.
            request.AddParameter(new Parameter() { Name = "If-Match", Value = eTag, ValidateOnAdd = false, Type = ParameterType.HttpHeader });

            request.AddJsonBody(projectUpdateParameter);

            return RestClient.ExecuteAsync<ProjectResponse>(request)
                .ContinueAndPropagateExceptions(result => result.ReturnOrThrow(HttpStatusCode.OK));
        }

        public Task DeleteProjectAsync(string identifier)
        {
            var request = new RestRequest("projects/{identifier}", HttpMethod.Delete);

            request.AddUrlSegment(nameof(identifier), identifier);

            // With no body expected, the response is read as object. Once 204 No Content is
            // confirmed, the continuation returns a null ProjectResponse; the explicit type
            // arguments fix that result type.
            return RestClient.ExecuteAsync<object>(request)
                .ContinueAndPropagateExceptions<IRestResponse<object>, ProjectResponse>(result => { result.ReturnOrThrow(HttpStatusCode.NoContent); return null; });
        }

        public Task<ProjectResponse> SetTitleAsync(string identifier, string newTitle)
        {
            var request = new RestRequest("projects/{identifier}/title", HttpMethod.Put);

            request.AddUrlSegment("identifier", identifier);

            // Serializes to a body of the form {"title": newTitle}; a 200 reply returns the
            // updated project.
            var titleUpdateRequest = new TitleUpdateRequest() { Title = newTitle };

            request.AddJsonBody(titleUpdateRequest);

            return RestClient.ExecuteAsync<ProjectResponse>(request)
                .ContinueAndPropagateExceptions(result => result.ReturnOrThrow(HttpStatusCode.OK));
        }

    }
}
