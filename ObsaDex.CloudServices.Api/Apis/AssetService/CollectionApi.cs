/*
 * Client for the v2 collection endpoints: it lists all collections, creates one and deletes one by
 * name. Like AssetApi, it validates arguments synchronously and throws ArgumentException before
 * sending anything. It then executes a JSON RestRequest through the RestClient from BaseApi and,
 * in a continuation, turns the status code into a result or a typed exception, with only 200 OK
 * counted as success. Create and delete return a plain Task whose completion means success.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using RestSharp.Portable;
using RestSharp.Portable.Serializers;
using ObsaDex.CloudServices.Api.Apis.Errors;
using ObsaDex.CloudServices.Api.Apis.Exceptions;
using ObsaDex.CloudServices.Api.OAuth;
using ObsaDex.CloudServices.Sdk.Common;
using ObsaDex.CloudServices.Sdk.Common.RestSharp;

namespace ObsaDex.CloudServices.Api.Apis.AssetService
{
    public class CollectionApi : BaseApi, ICollectionApi
    {
        /// <summary>
        /// Token-backed instance; BaseApi gets the provider, the v2 prefix and the flag true.
        /// </summary>
        public CollectionApi(IOauth2AccessTokenProvider tokenProvider, ApiConfig config)
            : base(tokenProvider, config, "api/v2", true)
        {
        }

        /// <summary>
        /// Instance without a token provider; BaseApi gets null and the flag false.
        /// </summary>
        public CollectionApi(ApiConfig config)
            : base(null, config, "api/v2", false)
        {
        }

        public Task<System.Collections.Generic.List<Models.AssetService.AssetCollection>> GetAllCollectionsAsync()
        {
            var request = new RestRequest
                          {
                              Resource = "collections",
                              Method = HttpMethod.Get,
                              Serializer = new JsonSerializer()
                          };

            request.AddHeader("Accept", "application/json");

            var response = RestClient.ExecuteAsync<System.Collections.Generic.List<Models.AssetService.AssetCollection>>(request);

            // A 404 raises ResourceDoesNotExistException and any other non-200 status raises
            // UnexpectedServerResponseException, so a list reaches the caller only on a 200.
            return response.ContinueAndPropagateExceptions(response1 =>
                                                            {
                                                                if (response1.StatusCode == HttpStatusCode.NotFound)
                                                                {
                                                                    throw new ResourceDoesNotExistException(response1.ToErrorString());
                                                                }

                                                                if (response1.StatusCode != HttpStatusCode.OK)
                                                                {
                                                                    throw new UnexpectedServerResponseException(response1.ToErrorString());
                                                                }

                                                                return response1.Data;
                                                            });
        }

        public Task CreateCollectionAsync(Models.AssetService.CreateCollectionRequest createRequest)
        {
            // createRequest must be non-null; name, title and description are all required, and
            // whitespace-only counts as missing.
            if(String.IsNullOrWhiteSpace(createRequest.Name))
            {
                throw new ArgumentException("The collection name cannot be empty");
            }

            // Any upper-case letter fails: "media" and "media-2" pass, "Media" throws.
            if(createRequest.Name.ToCharArray().Any(char.IsUpper))
            {
                throw new ArgumentException("The collection name must contain only lower-case characters");
            }

            if(String.IsNullOrWhiteSpace(createRequest.Title))
            {
                throw new ArgumentException("The collection title cannot be empty");
            }

            if(String.IsNullOrWhiteSpace(createRequest.Description))
            {
                throw new ArgumentException("The collection description cannot be empty");
            }

            var request = new RestRequest
                          {
                              Resource = "collections",
                              Method = HttpMethod.Post,
                              Serializer = new JsonSerializer()
                          };

            request.AddHeader("Accept", "application/json");
            // The request object is serialized whole as the JSON body.
            request.AddBody(createRequest);

            // The untyped overload is used, so no response body is deserialized.
            var response = RestClient.ExecuteAsync(request);

            // 401 and 409 get their own exceptions, and every other status except 200 is
            // unexpected; a 404 is not singled out here as it is for delete.
            return response.ContinueAndPropagateExceptions(response1 =>
                                                               {
                                                                   switch (response1.StatusCode)
                                                                   {
                                                                       case HttpStatusCode.Unauthorized:
                                                                           throw new UnauthorizedException(response1.ToErrorString());
                                                                       case HttpStatusCode.Conflict:
                                                                           // The message names the requested collection instead
                                                                           // of carrying the server's error text, for example
                                                                           // "This collection already exists: media".
                                                                           throw new ResourceAlreadyExistsException(string.Format("This collection already exists: {0}", createRequest.Name));
                                                                       default:
                                                                           if (response1.StatusCode != HttpStatusCode.OK)
                                                                           {
                                                                               throw new UnexpectedServerResponseException(response1.ToErrorString());
                                                                           }
                                                                           // The true only gives the continuation a value; the
                                                                           // caller sees a plain Task.
                                                                           return true;
                                                                   }
                                                               });
        }

        public Task DeleteCollectionAsync(string name)
        {
            if(string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("The collection name cannot be null or empty", "name");
            }

            var request = new RestRequest
                          {
                              Resource = string.Format("collections/{0}", name),
                              Method = HttpMethod.Delete,
                              Serializer = new JsonSerializer()
                          };

            request.AddHeader("Accept", "application/json");

            var response = RestClient.ExecuteAsync(request);

            // Maps 401 to UnauthorizedException and 404 to ResourceDoesNotExistException; anything
            // else but 200 is unexpected.
            return response.ContinueAndPropagateExceptions(response1 =>
                                                               {
                                                                   switch (response1.StatusCode)
                                                                   {
                                                                       case HttpStatusCode.Unauthorized:
                                                                           throw new UnauthorizedException(response1.ToErrorString());
                                                                       case HttpStatusCode.NotFound:
                                                                           throw new ResourceDoesNotExistException(response1.ToErrorString());
                                                                       default:
                                                                           if (response1.StatusCode != HttpStatusCode.OK)
                                                                           {
                                                                               throw new UnexpectedServerResponseException(response1.ToErrorString());
                                                                           }
                                                                           return true;
                                                                   }
                                                               });
        }
    }
}
