/*
 * Holds the parameters for a project that does not exist yet. CreateAsync sends them to the API
 * and turns the server's response into an ExistingProject already filled with the returned data.
 */
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api.Apis.WebAssembly;
using ObsaDex.CloudServices.Sdk.Common;

namespace ObsaDex.CloudServices.Api.Clients.WebAssembly
{
    internal class NewProject : INewProject
    {
        private readonly IWebAssemblyApi _webAssemblyApi;

        public ProjectCreationParameters ProjectCreationParameters { get; set; }

        internal NewProject(IWebAssemblyApi webAssemblyApi)
        {
            _webAssemblyApi = webAssemblyApi;
        }

        public Task<IFetchedProject> CreateAsync()
        {
            return _webAssemblyApi.CreateProjectAsync(ProjectCreationParameters).ContinueAndPropagateExceptions<ProjectResponse, IFetchedProject>(result =>
            {
                return new ExistingProject(_webAssemblyApi, result);
            } );
        }
    }
}
