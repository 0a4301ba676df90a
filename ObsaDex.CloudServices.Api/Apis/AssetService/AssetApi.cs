/*
 * Client for the v2 asset endpoints: it reads one asset or all assets in a collection, creates an
 * asset and deletes one. Each method checks its arguments first and throws ArgumentException
 * straight to the caller, before any request is made. It then builds a JSON RestRequest, runs it
 * through the RestClient inherited from BaseApi and attaches a continuation that turns the HTTP
 * status into either the deserialized result or a typed exception. Only 200 OK counts as success.
 * Other statuses map to ResourceDoesNotExistException, UnauthorizedException,
 * ResourceAlreadyExistsException or UnexpectedServerResponseException, depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using RestSharp.Portable;
using RestSharp.Portable.Serializers;
using ObsaDex.CloudServices.Api.Apis.Errors;
using ObsaDex.CloudServices.Api.Apis.Exceptions;
using ObsaDex.CloudServices.Api.Models.AssetService;
using ObsaDex.CloudServices.Api.OAuth;
using ObsaDex.CloudServices.Sdk.Common;
using ObsaDex.CloudServices.Sdk.Common.RestSharp;

namespace ObsaDex.CloudServices.Api.Apis.AssetService
{
    public class AssetApi : BaseApi, IAssetApi
    {
        /// <summary>
        /// Builds an instance backed by the given token provider; BaseApi receives the provider,
        /// the v2 path prefix and the flag true.
        /// </summary>
        public AssetApi(IOauth2AccessTokenProvider tokenProvider, ApiConfig config)
            : base(tokenProvider, config, "api/v2", true)
        {
        }

        /// <summary>
        /// Builds an instance without a token provider; BaseApi receives null in its place and the
        /// flag false.
        /// </summary>
        public AssetApi(ApiConfig config)
            :base(null, config, "api/v2", false)
        {
        }

        public Task<Asset> GetAssetAsync(string collectionName, string assetKey)
        {
            // These checks run synchronously because the method is not async, so bad arguments
            // surface as an exception from the call itself rather than from the returned task.
            if (String.IsNullOrWhiteSpace(collectionName))
            {
                throw new ArgumentException("The collection name cannot be null or empty", "collectionName");
            }

            if (String.IsNullOrWhiteSpace(assetKey))
            {
                throw new ArgumentException("The asset key cannot be null or empty", "assetKey");
            }

            // The collection and key are placed in the path as given, so collection "docs" and key
            // "a1" request assets/docs/a1.
            var request = new RestRequest
                          {
                              Resource = string.Format("assets/{0}/{1}", collectionName, assetKey),
                              Method = HttpMethod.Get,
                              Serializer = new JsonSerializer()
                          };

            request.AddHeader("Accept", "application/json");

            var response = RestClient.ExecuteAsync<Asset>(request);

            // Runs once the request finishes. A 404 becomes ResourceDoesNotExistException and any
            // other status except 200 becomes UnexpectedServerResponseException, so a 401 here is
            // not reported as UnauthorizedException.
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

                                                                // Data is whatever the JSON deserializer produced
                                                                // from the response body.
                                                                return response1.Data;
                                                            });
        }

        public Task<List<Asset>> GetAssetsInCollectionAsync(string collectionName, string filter = null)
        {
            if (String.IsNullOrWhiteSpace(collectionName))
            {
                throw new ArgumentException("The collection name cannot be null or empty", "collectionName");
            }

            var uri = string.Format("assets/{0}", collectionName);
            // The filter is optional; null, empty or whitespace leaves the plain collection path.
            if (!string.IsNullOrWhiteSpace(filter))
            {
                // The filter is escaped so that spaces and reserved characters survive: filter "a
                // b&c" on collection "docs" becomes assets/docs?filter=a%20b%26c.
                uri = string.Format("{0}?filter={1}", uri, Uri.EscapeDataString(filter));
            }

            var request = new RestRequest
                          {
                              Resource = uri,
                              Method = HttpMethod.Get,
                              Serializer = new JsonSerializer()
                          };

            request.AddHeader("Accept", "application/json");

            var response = RestClient.ExecuteAsync<List<Asset>>(request);

            // Uses the same status mapping as GetAssetAsync, so a list is returned only when the
            // status is 200.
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

        public Task<Asset> CreateAssetAsync(CreateAssetRequest createRequest)
        {
            // createRequest must be non-null; its collection name, asset name and content are each
            // required, and whitespace-only counts as missing.
            if(String.IsNullOrWhiteSpace(createRequest.CollectionName))
            {
                throw new ArgumentException("The collection name cannot be null or empty");
            }

            // Rejects any upper-case letter anywhere in the collection name. "docs-2" passes and
            // "Docs" fails, because digits and punctuation are not upper case.
            if(createRequest.CollectionName.ToCharArray().Any(char.IsUpper))
            {
                throw new ArgumentException("The collection name must contain only lower-case characters");
            }

            if(String.IsNullOrWhiteSpace(createRequest.Name))
            {
                throw new ArgumentException("The asset name cannot be null or empty");
            }

            if(String.IsNullOrWhiteSpace(createRequest.Content))
            {
                throw new ArgumentException("The asset content cannot be null or empty");
            }

            var request = new RestRequest
                          {
                              Resource = "assets",
                              Method = HttpMethod.Post,
                              Serializer = new JsonSerializer()
                          };

            request.AddHeader("Accept", "application/json");
            // The whole request object is serialized as the JSON body, so every property it has is
            // sent.
            request.AddBody(createRequest);

            var response = RestClient.ExecuteAsync<Asset>(request);

            // 401, 404 and 409 each get their own exception, and 409 means the asset already
            // exists. Any other status but 200, including 201, is treated as unexpected.
            return response.ContinueAndPropagateExceptions(response1 =>
                                                               {
                                                                   switch (response1.StatusCode)
                                                                   {
                                                                       case HttpStatusCode.Unauthorized:
                                                                           throw new UnauthorizedException(response1.ToErrorString());
                                                                       case HttpStatusCode.NotFound:
                                                                           throw new ResourceDoesNotExistException(response1.ToErrorString());
                                                                       case HttpStatusCode.Conflict:
                                                                           throw new ResourceAlreadyExistsException(response1.ToErrorString());
                                                                       default:
                                                                           if (response1.StatusCode != HttpStatusCode.OK)
                                                                           {
                                                                               throw new UnexpectedServerResponseException(response1.ToErrorString());
                                                                           }
                                                                           return response1.Data;
                                                                   }
                                                               });
        }

        public Task DeleteAssetAsync(string collectionName, string assetKey)
        {
            if(String.IsNullOrWhiteSpace(collectionName))
            {
                throw new ArgumentException("The collection name cannot be null or empty", "collectionName");
            }

            if(String.IsNullOrWhiteSpace(assetKey))
            {
                throw new ArgumentException("The asset key cannot be null or empty", "assetKey");
            }

            var request = new RestRequest
                          {
                              Resource = string.Format("assets/{0}/{1}", collectionName, assetKey),
                              Method = HttpMethod.Delete,
                              Serializer = new JsonSerializer()
                          };

            request.AddHeader("Accept", "application/json");

            // Uses the untyped overload, so no response body is deserialized.
            var response = RestClient.ExecuteAsync(request);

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
                                                                           // The true only gives the continuation a value;
                                                                           // callers see a plain Task that completes when the
                                                                           // delete returned 200.
                                                                           return true;
                                                                   }
                                                               });
        }
    }
}
