/*
 * Wraps a REST file-storage service rooted at a /v5 path. Each public method validates its
 * arguments, builds a RestRequest against the files resource, sends it through one shared rest
 * client, and turns the response into either a result or a typed exception. New, URL-based,
 * destination-based and copy requests POST to files and return a NewResult. Chunk uploads PUT data
 * to files/{FileId}, and CompleteAsync POSTs the expected chunk list for that same id. Every
 * response continuation first passes through HandleErrorResponses, which checks the status against
 * the codes that call accepts.
 */
namespace ObsaDex.CloudServices.Api.Apis.Upload
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;

    using Clients.Upload;

    using Newtonsoft.Json;

    using OAuth;

    using global::RestSharp.Portable;
    using global::RestSharp.Portable.Serializers;

    using SystemExtensions;

    using RestSharp;
    using Models;
    using Sdk.Common;
    using Sdk.Common.RestSharp;
    using SystemWrapper;

    using JsonSerializer = global::RestSharp.Portable.Serializers.JsonSerializer;

    /// <summary>
    /// The rest client is built once in the constructor and reused by every call. The token
    /// provider is also kept, because most calls hand it to AuthenticateAndExecuteTaskAsync.
    /// </summary>
    class ObsaDexStorageApi : IObsaDexStorageApi
    {
        /// <summary>
        /// Appended to the string GetBaseUri returns for the storage URL, so resources such as
        /// files resolve relative to that /v5 root.
        /// </summary>
        private const string V5RelativePath = "/v5";
        /// <summary>
        /// Header name used only by CopyFileAsync for its string hint; the other methods take the
        /// header name from the hint object.
        /// </summary>
        private const string _multiplexingHeaderName = "tscmultiplexinghint";

        private readonly IRestClient _restClient;
        private readonly IOauth2AccessTokenProvider _accessTokenProvider;

        /// <summary>
        /// A null or malformed storageApiBaseUrl makes the Uri constructor throw before either
        /// field is set. The same token provider is both passed to the client factory and stored
        /// for per-call authentication.
        /// </summary>
        public ObsaDexStorageApi(IOauth2AccessTokenProvider oauth2AccessTokenProvider, string storageApiBaseUrl)
        {
            var storageApiBaseUri = new Uri(storageApiBaseUrl);
            string cloudBaseUri = storageApiBaseUri.GetBaseUri();
            _accessTokenProvider = oauth2AccessTokenProvider;
            _restClient = RestSharp.RestClientFactory.Create(cloudBaseUri + V5RelativePath, oauth2AccessTokenProvider);
        }

        /// <summary>
        /// Argument checks run synchronously inside CreateNewUploadRequest, so a null details
        /// object throws at call time instead of faulting the returned task. Only a 200 response is
        /// accepted, and its body is parsed as NewResult.
        /// </summary>
        public Task<NewResult> NewUploadAsync(NewUploadDetails newUploadDetails)
        {
            IRestRequest request = CreateNewUploadRequest(newUploadDetails);
            return _restClient.AuthenticateAndExecuteTaskAsync(request, _accessTokenProvider).ContinueAndPropagateExceptions(response =>
                                                  {
                                                      HandleErrorResponses(response, HttpStatusCode.OK);
                                                      return Deserialize<NewResult>(response);
                                                  });
        }

        /// <summary>
        /// Builds the POST that registers a new file. With both ParentId abc and SupportingFileType
        /// x the resource becomes files/abc/x. If either value is blank, the request stays at plain
        /// files and that value is ignored.
        /// </summary>
        private static RestRequest CreateNewUploadRequest(NewUploadDetails newUploadDetails)
        {
            if (newUploadDetails == null)
            {
                throw new ArgumentNullException("newUploadDetails");
            }

            var request = new RestRequest
            {
                Resource = "files",
                Method = HttpMethod.Post,
                Serializer = new JsonSerializer()
            };

            if (!String.IsNullOrWhiteSpace(newUploadDetails.ParentId) && !string.IsNullOrWhiteSpace(newUploadDetails.SupportingFileType))
            {
                request.Resource = "files/{fileId}/{type}";
                request.AddUrlSegment("fileId", newUploadDetails.ParentId);
                request.AddUrlSegment("type", newUploadDetails.SupportingFileType);
            }

            // Only FileName and SharedStorageId go into the JSON body; the parent and type travel
            // solely in the path.
            request.AddBody(new
            {
                fileName = newUploadDetails.FileName,
                sharedStorageId = newUploadDetails.SharedStorageId
            });

            // The hint object supplies both the header name and its value; without a hint, no
            // extra header is sent.
            if (newUploadDetails.MultiplexingHint != null)
            {
                request.AddHeader(newUploadDetails.MultiplexingHint.GetName(), newUploadDetails.MultiplexingHint.GetValue());
            }

            return request;
        }

        /// <summary>
        /// newUploadDetails is dereferenced without a check, so null throws NullReferenceException
        /// synchronously. The JSON body names the source URL, content type and file name, plus the
        /// generateAssessment flag.
        /// </summary>
        public Task<NewResult> NewUploadFromUrlAsync(NewUploadFromUrlDetails newUploadDetails)
        {
            var request = new RestRequest
            {
                Resource = "files",
                Method = HttpMethod.Post,
                Serializer = new JsonSerializer()
            };

            request.AddBody(new
            {
                fileUrl = newUploadDetails.FileUrl,
                generateAssessment = newUploadDetails.ShouldGenerateAssessment,
                fileType = newUploadDetails.ContentType,
                fileName = newUploadDetails.FileName
            });

            if (newUploadDetails.MultiplexingHint != null)
            {
                request.AddHeader(newUploadDetails.MultiplexingHint.GetName(), newUploadDetails.MultiplexingHint.GetValue());
            }

            return _restClient.AuthenticateAndExecuteTaskAsync(request, _accessTokenProvider).ContinueAndPropagateExceptions(response =>
                                                  {
                                                      HandleErrorResponses(response, HttpStatusCode.OK);
                                                      return Deserialize<NewResult>(response);
                                                  });
        }

        /// <summary>
        /// Applies the same 200-only check and NewResult parsing as the other creation calls; the
        /// request comes from GetNewUploadFromDestinationAndPublishRequest.
        /// </summary>
        public Task<NewResult> NewUploadFromDestinationAndPublishIdAsync(NewUploadFromDestinationAndPublishDetails newUploadDetails)
        {
            RestRequest request = GetNewUploadFromDestinationAndPublishRequest(newUploadDetails);

            return _restClient.AuthenticateAndExecuteTaskAsync(request, _accessTokenProvider).ContinueAndPropagateExceptions(response =>
            {
                HandleErrorResponses(response, HttpStatusCode.OK);
                return Deserialize<NewResult>(response);
            });
        }

        /// <summary>
        /// Uses AddJsonBody rather than a Serializer plus AddBody. The body identifies the source
        /// by destination and publish ids instead of a file name.
        /// </summary>
        private static RestRequest GetNewUploadFromDestinationAndPublishRequest(NewUploadFromDestinationAndPublishDetails newUploadDetails)
        {
            var request = new RestRequest
            {
                Resource = "files",
                Method = HttpMethod.Post
            };

            request.AddJsonBody(new
            {
                destinationId = newUploadDetails.DestinationId,
                publishId = newUploadDetails.PublishId,
                generateAssessment = newUploadDetails.ShouldGenerateAssessment,
                fileType = newUploadDetails.ContentType
            });

            if (newUploadDetails.MultiplexingHint != null)
            {
                request.AddHeader(newUploadDetails.MultiplexingHint.GetName(), newUploadDetails.MultiplexingHint.GetValue());
            }

            return request;
        }

        /// <summary>
        /// Both ids are checked before any request is built, so blank input throws
        /// ArgumentException synchronously. The PUT carries fileId in the path and again in the
        /// body beside the new owner id, and a 200 body is parsed as FileMetadata.
        /// </summary>
        public Task<FileMetadata> ChangeFileOwnerAsync(string fileId, string newObsaDexId)
        {
            if (string.IsNullOrWhiteSpace(fileId))
            {
                throw new ArgumentException("FileId cannot be null or whitespace.", "fileId");
            }

            if (string.IsNullOrWhiteSpace(newObsaDexId))
            {
                throw new ArgumentException("NewObsaDexId cannot be null or whitespace.", "newObsaDexId");
            }

            var request = new RestRequest
            {
                Resource = "files/{FileId}",
                Method = HttpMethod.Put,
                Serializer = new JsonSerializer()
            };

            request.AddUrlSegment("FileId", fileId);

            request.AddBody(new
            {
                fileId = fileId,
                obsaDexId = newObsaDexId
            });

            return _restClient.AuthenticateAndExecuteTaskAsync(request, _accessTokenProvider).ContinueAndPropagateExceptions(response =>
                                                                                      {
                                                                                          HandleErrorResponses(response, HttpStatusCode.OK);
                                                                                          return Deserialize<FileMetadata>(response);
                                                                                      });
        }

        /// <summary>
        /// Sends one chunk as the multipart file part chunkData, with chunkIndex as a query-string
        /// value. It calls ExecuteAsync directly rather than AuthenticateAndExecuteTaskAsync, and
        /// only 204 No Content counts as success.
        /// </summary>
        public Task UploadFileChunkAsync(string id, long chunkIndex, IReadOnlyStreamWrap stream, int sizeInBytes)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentException("FileId cannot be null or whitespace.", "id");
            }

            var request = new RestRequest
            {
                Resource = "files/{FileId}",
                Method = HttpMethod.Put,
                Serializer = new JsonSerializer()
            };

            request.AddUrlSegment("FileId", id);


            request.AddParameter("chunkIndex", chunkIndex.ToString(), ParameterType.QueryString);
            // The buffer always holds sizeInBytes bytes. If the stream ends early, the tail stays
            // zero-filled and is still sent, and a negative size throws OverflowException from the
            // allocation.
            var buffer = new byte[sizeInBytes];
            int read = 0, count;
            // The loop allows a Read to return fewer bytes than asked and keeps filling the
            // remaining space until the buffer is full or Read returns 0. Example: with
            // sizeInBytes 10, reads of 6 and then 4 fill it in two passes.
            while (read < sizeInBytes && (count = stream.Read(buffer, read, sizeInBytes - read)) > 0)
            {
                read += count;
            }
            request.AddFile("chunkData", buffer, "chunkData");
                                
            // Multipart form mode makes the byte array go out as a file part rather than as a
            // serialized body.
            request.ContentCollectionMode = ContentCollectionMode.MultiPartForm;

            Task<IRestResponse> completedRequest = _restClient.ExecuteAsync(request);
            return completedRequest.ContinueAndPropagateExceptions(response =>
                                {
                                    HandleErrorResponses(response, HttpStatusCode.NoContent);
                                    return true;
                                });
        }

        /// <summary>
        /// Sends several chunks in one PUT, each as a file part named after its index; chunks with
        /// Index 0 and 3 give parts chunkData.0 and chunkData.3. Unlike the single-chunk call, it
        /// adds no chunkIndex query value and leaves ContentCollectionMode unset. Success is
        /// likewise 204.
        /// </summary>
        public Task UploadFileChunkMultipleAsync(string id,
            IDictionary<ChunkMetadata, IReadOnlyStreamWrap> chunks)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentException("FileId cannot be null or whitespace.", "id");
            }

            var request = new RestRequest
            {
                Resource = "files/{FileId}",
                Method = HttpMethod.Put,
                Serializer = new JsonSerializer()
            };

            request.AddUrlSegment("FileId", id);

            foreach(var kvp in chunks)
            {
                var key = string.Format("chunkData.{0}", kvp.Key.Index);
                // Each buffer is sized from the metadata, not the stream, so a short stream leaves
                // trailing zeros in that part.
                var length = (int)kvp.Key.SizeInBytes;
                var buffer = new byte[length];

                int read = 0, count;
                while (read < length && (count = kvp.Value.Read(buffer, read, length - read)) > 0)
                {
                    read += count;
                }
                request.AddFile(key, buffer, key);
            }

            Task<IRestResponse> completedRequest = _restClient.ExecuteAsync(request);
            return completedRequest.ContinueAndPropagateExceptions(response =>
            {
                HandleErrorResponses(response, HttpStatusCode.NoContent);
                return true;
            });
        }

        /// <summary>
        /// Uses the typed AuthenticateAndExecuteTaskAsync&lt;FileMetadata&gt;, so the rest client
        /// deserializes the body. After a 200 check it returns response.Data instead of going
        /// through the private Deserialize helper.
        /// </summary>
        public Task<FileMetadata> GetFileMetadataAsync(string fileId)
        {
            if (string.IsNullOrWhiteSpace(fileId))
            {
                throw new ArgumentException("FileId cannot be null or whitespace.", "fileId");
            }

            var request = new RestRequest
            {
                Resource = "files/{FileId}",
                Method = HttpMethod.Get,
                Serializer = new JsonSerializer()
            };

            request.AddUrlSegment("FileId", fileId);

            Task<IRestResponse<FileMetadata>> completedRequest = _restClient.AuthenticateAndExecuteTaskAsync<FileMetadata>(request, _accessTokenProvider);
            return completedRequest.ContinueAndPropagateExceptions(response =>
                                {
                                    HandleErrorResponses(response, HttpStatusCode.OK);
                                    return response.Data;
                                });
        }

        /// <summary>
        /// Posts the expected chunks together with the conflict mode and calls ExecuteAsync
        /// directly. Only 201 Created completes the task normally. A 409 body is parsed as
        /// MissingChunksResponse and raised as MissingChunksException carrying its MissingChunks,
        /// and any other status goes to the error mapping.
        /// </summary>
        public Task CompleteAsync(string id, List<ChunkMetadata> expectedChunks, ConflictHandlingMode conflictHandlingMode)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentException("FileId cannot be null or whitespace.", "id");
            }

            var request = new RestRequest
                {
                    Resource = "files/{FileId}/complete",
                    Method = HttpMethod.Post,
                    Serializer = new JsonSerializer()
                };

            request.AddUrlSegment("FileId", id);
            // Projects each chunk to an anonymous Index and SizeInBytes pair so no other metadata
            // reaches the body. A null expectedChunks makes Select throw ArgumentNullException
            // synchronously.
            var expectedChunkInfo = expectedChunks.Select(c => new { c.Index, c.SizeInBytes }).ToList();

            request.AddBody(new
            {
                expectedChunks = expectedChunkInfo,
                conflictHandlingMode = conflictHandlingMode
            });

            Task<IRestResponse> completedRequest = _restClient.ExecuteAsync(request);
            return completedRequest.ContinueAndPropagateExceptions(response =>
                                {
                                    // Conflict is listed as expected only so that it reaches the
                                    // check below instead of becoming a StorageApiException.
                                    HandleErrorResponses(response, HttpStatusCode.Conflict, HttpStatusCode.Created);
                                    if (response.StatusCode == HttpStatusCode.Conflict)
                                    {
                                        MissingChunksResponse missingResponse = Deserialize<MissingChunksResponse>(response);
                                        throw new MissingChunksException(missingResponse.MissingChunks);
                                    }

                                    return true;
                                });
        }

        /// <summary>
        /// A copy is requested by posting copyFromFileId to files. A null copyFileDetails throws
        /// NullReferenceException at the first check, and a blank ExistingFileId throws
        /// ArgumentException that names no parameter.
        /// </summary>
        public Task<NewResult> CopyFileAsync(CopyFileDetails copyFileDetails)
        {
            if (string.IsNullOrWhiteSpace(copyFileDetails.ExistingFileId))
            {
                throw new ArgumentException("ExistingFileId cannot be null or whitespace.");
            }

            var request = new RestRequest
                {
                    Resource = "files",
                    Method = HttpMethod.Post,
                    Serializer = new JsonSerializer()
                };

            request.AddBody(new
                {
                    copyFromFileId = copyFileDetails.ExistingFileId,
                    generateAssessment = copyFileDetails.ShouldGenerateAssessment
                });

            // Here the hint is a plain string, sent under the fixed header name only when it is
            // not blank.
            if (!String.IsNullOrWhiteSpace(copyFileDetails.MultiplexingHint))
            {
                request.AddHeader(_multiplexingHeaderName, copyFileDetails.MultiplexingHint);
            }

            Task<IRestResponse<NewResult>> completedRequest = _restClient.AuthenticateAndExecuteTaskAsync<NewResult>(request, _accessTokenProvider);
            return completedRequest.ContinueAndPropagateExceptions(response =>
                                {
                                    HandleErrorResponses(response, HttpStatusCode.OK);
                                    return response.Data;
                                });
        }

        /// <summary>
        /// Only 202 Accepted counts as success, so a 200 or 204 from the service still ends in
        /// StorageApiException.
        /// </summary>
        public Task DeleteFileAsync(string fileId)
        {
            if (string.IsNullOrWhiteSpace(fileId))
            {
                throw new ArgumentException("FileId cannot be null or whitespace.", "fileId");
            }

            var request = new RestRequest
            {
                Resource = "files/{FileId}",
                Method = HttpMethod.Delete,
                Serializer = new JsonSerializer()
            };

            request.AddUrlSegment("FileId", fileId);

            Task<IRestResponse> completedRequest = _restClient.AuthenticateAndExecuteTaskAsync(request, _accessTokenProvider);
            return completedRequest.ContinueAndPropagateExceptions(response =>
                                {
                                    HandleErrorResponses(response, HttpStatusCode.Accepted);
                                    return true;
                                });
        }

        /// <summary>
        /// The expected list is checked first, so a code such as 409 passed by CompleteAsync never
        /// reaches the switch. Otherwise 401 maps to UnauthorizedException, 422 to
        /// RequestFormatException and 404 to InvalidCloudFileException. Anything else, including
        /// 400 and 403, maps to StorageApiException, and each exception carries the response's
        /// error string; for example, a 404 from DeleteFileAsync raises InvalidCloudFileException.
        /// </summary>
        private static void HandleErrorResponses(IRestResponse response, params HttpStatusCode[] expected)
        {
            if (expected.Contains(response.StatusCode))
            {
                return;
            }

            switch (response.StatusCode)
            {
                case HttpStatusCode.Unauthorized:
                    throw new Apis.Errors.UnauthorizedException(response.ToErrorString());
                case (HttpStatusCode) WebDAVStatusCodes.UnprocessableEntity:
                    throw new RequestFormatException(response.ToErrorString());
                case HttpStatusCode.NotFound:
                    throw new InvalidCloudFileException(response.ToErrorString());
                case HttpStatusCode.BadRequest:
                case HttpStatusCode.Forbidden:
                default:
                    throw new StorageApiException(response.ToErrorString());
            }
        }

        /// <summary>
        /// Parses response.Content() with a fresh Newtonsoft serializer. Any JsonException is
        /// rethrown as StorageApiException, which quotes the raw content and keeps the original as
        /// its inner exception.
        /// </summary>
        private static T Deserialize<T>(IRestResponse response) where T : new()
        {
            using (var stringReader = new StringReader(response.Content()))
            {
                var serializer = new Newtonsoft.Json.JsonSerializer();

                try
                {
                    var deserializedJson = serializer.Deserialize<T>(new JsonTextReader(stringReader));
                    return deserializedJson;
                }
                catch (JsonException e)
                {
                    throw new StorageApiException("Could not parse json response. Response received: " + response.Content(), e);
                }
            }
        }
    }
}
