/*
 * Fetches the user's upload destinations from the ObsaDex cloud library and turns them into
 * RelayDestination entries sorted by Description. The asynchronous library request is waited on
 * with Wait, so its failures arrive wrapped in AggregateException.
 */
using System.Configuration;
using System.Linq;
using ObsaDex.CloudServices.Api.Apis.Library;
using ObsaDex.CloudServices.Api.Apis.Library.Model;
using Relay.Models;

namespace Relay.Services
{
    public class RelayDestinationsService : IRelayDestinationsService
    {
        public RelayDestinations GetDestinations(string oauthToken)
        {
            var destinations = new RelayDestinations();

            // Checked before any network work. Whitespace-only tokens fail as well.
            if(string.IsNullOrWhiteSpace(oauthToken))
                throw new RelayDestinationServiceException("oauthToken is required");

            // The host's config may point the library elsewhere, such as at a test server.
            var url = ConfigurationManager.AppSettings["RelayLibraryUrl"] ?? "https://library.cloud.obsadex.com/";
            var accessTokenProvider = new Oauth2AccessTokenProvider(oauthToken);
            var apiConfig = new ObsaDex.CloudServices.Api.Apis.ApiConfig(url);
            var libraryApi = new LibraryApi(accessTokenProvider, apiConfig);
            var task = libraryApi.GetUserDestinationsAsync(DestinationAction.CreateMedia);

            task.Wait();
            var result = task.Result;
            foreach (var destination in result.OrderBy(d => d.Description))
            {
                var teamId = string.Empty;
                // teamId is optional and defaults to empty. destinationUrl is read without a
                // check, so a destination without it throws KeyNotFoundException.
                if (destination.Attributes.ContainsKey("teamId"))
                {
                    teamId = destination.Attributes["teamId"];
                }

                destinations.Add(new RelayDestination
                {

                    Description = destination.Description,
                    Url = destination.Attributes["destinationUrl"],
                    TeamId = teamId,
                    IgnoreSsl = false,
                    FromDestinationApi = true
                });
            }

            return destinations;
        }
    }
}
