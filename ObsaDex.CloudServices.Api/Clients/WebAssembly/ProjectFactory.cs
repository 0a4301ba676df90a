/*
 * Entry point for obtaining project objects over one shared IWebAssemblyApi. New and Existing only
 * build local objects and make no call, while QueryAsync sends an OData query and wraps each
 * returned project response as a filled ExistingProject.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api.Apis.WebAssembly;
using ObsaDex.CloudServices.Sdk.Common;

namespace ObsaDex.CloudServices.Api.Clients.WebAssembly
{
    public class ProjectFactory : IProjectFactory
    {
        private readonly IWebAssemblyApi _webAssemblyApi;
        public ProjectFactory(IWebAssemblyApi webAssemblyApi)
        {
            _webAssemblyApi = webAssemblyApi;
        }

        public INewProject New()
        {
            return new NewProject(_webAssemblyApi);
        }

        public IUnfetchedProject Existing(string projectId)
        {
            return new ExistingProject(_webAssemblyApi, projectId);
        }

        public Task<IEnumerable<IUnfetchedProject>> QueryAsync(string projectOdataQuery)
        {
            return _webAssemblyApi.GetProjectsAsync(projectOdataQuery)
                .ContinueAndPropagateExceptions<IEnumerable<ProjectResponse>, IEnumerable<IUnfetchedProject>>(
                    result => result.Select<ProjectResponse, IUnfetchedProject>(response => new ExistingProject(_webAssemblyApi, response)));
        }
    }
}
