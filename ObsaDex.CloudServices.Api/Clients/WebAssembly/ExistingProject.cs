/*
 * Represents one server-side project, known either only by its id or filled from a
 * ProjectResponse, and reaches the server through the injected IWebAssemblyApi. Each call that
 * returns a project response (the response constructor, RefreshAsync, SetTitleAsync) funnels it
 * through ParseProjectResponse, which overwrites every property and the private eTag. Writes go
 * the other way: ToUpdateRequest packs only the name, owner and file data for UpdateAsync. The
 * DataMember names set the serialized field names.
 */
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ObsaDex.CloudServices.Api.Apis.WebAssembly;
using ObsaDex.CloudServices.Sdk.Common;

namespace ObsaDex.CloudServices.Api.Clients.WebAssembly
{
    [DataContract]
    public class ExistingProject : IFetchedProject, IUnfetchedProject
    {
        private readonly IWebAssemblyApi _webAssemblyApi;
        /// <summary>
        /// Set only by ParseProjectResponse, so it stays null for an id-only instance until
        /// RefreshAsync or SetTitleAsync has run.
        /// </summary>
        private string _eTag;

        /// <summary>
        /// Only ProjectId is set here; every other property keeps its default until a refresh fills
        /// it.
        /// </summary>
        internal ExistingProject(IWebAssemblyApi webAssemblyApi, string projectId)
        {
            _webAssemblyApi = webAssemblyApi;
            ProjectId = projectId;
        }

        internal ExistingProject(IWebAssemblyApi webAssemblyApi, ProjectResponse projectResponse)
        {
            _webAssemblyApi = webAssemblyApi;
            ParseProjectResponse(projectResponse);
        }

        [DataMember(Name = "projectId")]
        public string ProjectId { get; private set; }

        [DataMember(Name = "projectName")]
        public string ProjectName { get; set; }

        [DataMember(Name = "projectOwner")]
        public string ProjectOwner { get; set; }

        [DataMember(Name = "projectFileId")]
        public string ProjectFileId { get; private set; }

        [DataMember(Name = "dateCreated")]
        public DateTime DateCreated { get; private set; }

        [DataMember(Name = "dateModified")]
        public DateTime DateModified { get; private set; }

        [DataMember(Name = "projectUri")]
        public string ProjectUri { get; private set; }

        [DataMember(Name = "projectFileData")]
        public object ProjectFileData { get; set; }

        [DataMember(Name = "thumbnail")]
        public string Thumbnail { get; private set; }

        [DataMember(Name = "outputId")]
        public string OutputId { get; private set; }

        [DataMember(Name = "serverUrl")]
        public string ServerUrl { get; private set; }

        [DataMember(Name = "publishState")]
        public PublishState PublishState { get; private set; }

        /// <summary>
        /// AlwaysUpdate sends the update without the eTag, while AbortIfOutOfDateOnServer passes
        /// the stored eTag along. Any other enum value throws ArgumentException. The update result
        /// is not parsed, so the eTag and dates stay as they were.
        /// </summary>
        public Task UpdateAsync(ETagOption etagOption)
        {
            switch (etagOption)
            {
                case ETagOption.AlwaysUpdate:
                    return _webAssemblyApi.UpdateProjectAsync(ProjectId, ToUpdateRequest());
                case ETagOption.AbortIfOutOfDateOnServer:
                    return _webAssemblyApi.UpdateProjectAsync(ProjectId, _eTag, ToUpdateRequest());
                default:
                    throw new ArgumentException("Unknown etagOption.", "etagOption");
            }
        }

        /// <summary>
        /// The server's response to the rename is parsed back into this object, which also
        /// refreshes the eTag.
        /// </summary>
        public Task SetTitleAsync(string newTitle)
        {
            return _webAssemblyApi.SetTitleAsync(ProjectId, newTitle).ContinueAndPropagateExceptions(response =>
            {
                ParseProjectResponse(response);
                return true;
            });
        }

        public Task ForceUpdateAsync()
        {
            return UpdateAsync(ETagOption.AlwaysUpdate);
        }

        public Task DeleteAsync()
        {
            return _webAssemblyApi.DeleteProjectAsync(ProjectId);
        }

        /// <summary>
        /// Refreshes this same instance and then hands it back as the fetched project, so no new
        /// object is created.
        /// </summary>
        public Task<IFetchedProject> FetchAsync()
        {
            return RefreshAsync().ContinueAndPropagateExceptions<IFetchedProject>(() => this);
        }

        public Task RefreshAsync()
        {
            return _webAssemblyApi.GetProjectAsync(ProjectId).ContinueAndPropagateExceptions(response =>
            {
                ParseProjectResponse(response);
                return true;
            });
        }

        /// <summary>
        /// Builds an unsent NewProject from the current state: ServerUrl becomes the destination
        /// and OutputId the file hash. Nothing reaches the server until CreateAsync is called on
        /// the result.
        /// </summary>
        public INewProject Duplicate(string transferServerUrl)
        {
            return new NewProject(_webAssemblyApi)
            {
                ProjectCreationParameters = new ExistingProjectProjectCreationRequest
                {
                    ProjectDestination = ServerUrl,
                    ProjectFileData = ProjectFileData,
                    ProjectFileHash = OutputId,
                    ProjectName = ProjectName,
                    ProjectTransferServerUrl = transferServerUrl
                }
            };
        }

        internal void ParseProjectResponse(ProjectResponse projectResponse)
        {
            ProjectId = projectResponse.ProjectId;
            ProjectName = projectResponse.ProjectName;
            ProjectOwner = projectResponse.ProjectOwner;
            ProjectFileId = projectResponse.ProjectFileId;
            DateCreated = projectResponse.DateCreated;
            DateModified = projectResponse.DateModified;
            ProjectUri = projectResponse.ProjectUri;
            // Blank or whitespace file data becomes null; otherwise Newtonsoft parses the JSON
            // into a generic object graph rather than a typed model.
            ProjectFileData = string.IsNullOrWhiteSpace(projectResponse.ProjectFileData) ? null : JsonConvert.DeserializeObject(projectResponse.ProjectFileData);
            Thumbnail = projectResponse.Thumbnail;
            _eTag = projectResponse.ETag;
            OutputId = projectResponse.OutputId;
            ServerUrl = projectResponse.ServerUrl;
            // Parsed case-insensitively, so a differently cased name still maps to its member; a
            // null or unmatched string makes Enum.Parse throw.
            PublishState = (PublishState) Enum.Parse(typeof (PublishState), projectResponse.PublishState, true);
        }

        /// <summary>
        /// Only these three editable fields are sent; ids, dates, thumbnail and publish state are
        /// left to the server.
        /// </summary>
        internal ProjectUpdateRequest ToUpdateRequest()
        {
            return new ProjectUpdateRequest
            {
                ProjectFileData = ProjectFileData,
                ProjectOwner = ProjectOwner,
                ProjectName = ProjectName
            };
        }
    }
}
