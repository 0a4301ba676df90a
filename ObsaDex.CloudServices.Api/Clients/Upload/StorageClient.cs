/*
 * Uploads a local file or a readable, seekable stream to a remote storage API in chunks, and also
 * wraps other remote file operations: creating a file from a URL or from a destination and publish
 * id, copying, deleting, changing the owner and reading metadata. Each public upload overload
 * supplies a default token or opens the file, then a private method builds NewUploadDetails from
 * the client's current settings. The core UploadAsync then registers the upload, splits the stream
 * into chunk metadata and uploads the chunks in concurrent batches. It finishes by calling
 * CompleteAsync and re-sends only the chunks the API reports as missing, up to MaxUploadRetries
 * passes. Progress and completion events are raised along the way, and a cancelled upload deletes
 * the file it registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api.Apis.Upload;
using ObsaDex.CloudServices.Api.Models;
using ObsaDex.CloudServices.Api.OAuth;
using ObsaDex.CloudServices.Api.SystemWrapper;
using ObsaDex.CloudServices.Sdk.Common;
using System.IO;

namespace ObsaDex.CloudServices.Api.Clients.Upload
{
    public class StorageClient : IStorageClient
    {
        /// <summary>
        /// Upper bound enforced by the ChunkSize setter: 4 * 1024 * 1024 = 4,194,304 bytes.
        /// </summary>
        public static readonly int MaxChunkSize = 4*1024*1024; // 4MB
        public static readonly int DefaultNumUploadThreads = 4;
        public static readonly int DefaultMaxUploadRetries = 3;
        public static readonly int MaxNumChunksPerRequest = 16;
        /// <summary>
        /// Evaluates to 4 * 16 = 64.
        /// </summary>
        public static readonly int DefaultMaxQueuedChunks = 4 * MaxNumChunksPerRequest;

        private int _chunkSize;
        /// <summary>
        /// Chunk boundaries and the seek offsets in ReadChunkFromStream are both derived from this
        /// value. It must stay the same while an upload is running, or chunks would be read from
        /// offsets that differ from their computed sizes.
        /// </summary>
        public int ChunkSize
        {
            get
            {
                return _chunkSize;

            }

            set
            {
                // Only values above MaxChunkSize are rejected here.
                if (value > MaxChunkSize)
                {
                    throw new ArgumentOutOfRangeException("value", string.Format("The max chunk size allowed is {0}", MaxChunkSize));
                }

                _chunkSize = value;
            }
        }

        public int MaxQueuedChunks { get; set; }
        public int MaxConcurrentRequestsPerUpload { get; set; }
        public int MaxUploadRetries { get; set; }
        public IMultiplexingHint MultiplexingHint { get; set; }
        public bool ShouldGenerateAssessment { get; set; }
        public string SharedStorageId { get; set; }
        /// <summary>
        /// Every remote call in this class goes through this API object, which the constructor
        /// creates from the token provider and the base URL.
        /// </summary>
        internal IObsaDexStorageApi StorageApi { get; set; }

        private readonly string _storageApiBaseUrl;
        private readonly IOauth2AccessTokenProvider _accessTokenProvider;

        /// <summary>
        /// The defaults are assigned before the provider check, so a null provider throws before
        /// any API object is built.
        /// </summary>
        public StorageClient(IOauth2AccessTokenProvider accessTokenProvider, string storageApiBaseUrl = null)
        {
            ChunkSize = MaxChunkSize;
            MaxQueuedChunks = DefaultMaxQueuedChunks;
            MaxConcurrentRequestsPerUpload = DefaultNumUploadThreads;
            MaxUploadRetries = DefaultMaxUploadRetries;

            if (accessTokenProvider == null)
            {
                throw new InvalidOperationException("AccessTokenProvider cannot be null");
            }
            // When no base URL is given, the client falls back to ApiUrls.StorageBaseUrl.
            _storageApiBaseUrl = storageApiBaseUrl ?? ApiUrls.StorageBaseUrl;
            _accessTokenProvider = accessTokenProvider;

            StorageApi = new ObsaDexStorageApi(_accessTokenProvider, _storageApiBaseUrl);
        }

        /// <summary>
        /// Overloads without a token pass CancellationToken.None, so those uploads can't be
        /// cancelled.
        /// </summary>
        public Task<ObsaDexFile> UploadAsync(string filePath, IFile file)
        {
            return UploadAsync(filePath, CancellationToken.None, file);
        }

        public Task<ObsaDexFile> UploadSupportingFileAsync(string filePath, string parentFileId, string supportingFileType, IFile file)
        {
            return UploadSupportingFileAsync(filePath, parentFileId, supportingFileType, CancellationToken.None, file);
        }

        public async Task<ObsaDexFile> UploadAsync(string filePath, CancellationToken token, IFile file)
        {
            // A missing file fails with FileNotFoundException before any upload is registered with
            // the API.
            bool exists = await file.ExistsAsync(filePath).ConfigureAwait(false);
            if (!exists)
            {
                throw new FileNotFoundException(string.Format("Could not find file {0} to upload", filePath));
            }

            Stream stream = await file.OpenReadAsync(filePath).ConfigureAwait(false);
            // The awaited upload sits inside the using block, so the stream stays open until every
            // chunk has been read and is then disposed.
            using (stream)
            {
                // Only the name part of the path is sent. For example, "C:\data\photo.png" becomes
                // "photo.png".
                return await UploadAsync(stream, Path.GetFileName(filePath), token).ConfigureAwait(false);
            }
        }

        public Task<ObsaDexFile> UploadSupportingFileAsync(string filePath, string parentFileId, string supportingFileType, CancellationToken token, IFile file)
        {
            return UploadSupportingFilePrivateAsync(filePath, parentFileId, supportingFileType, token, file);
        }

        public Task<ObsaDexFile> UploadAsync(Stream stream, string fileName)
        {
           return UploadAsync(stream, fileName, CancellationToken.None);
        }

        public Task<ObsaDexFile> UploadSupportingFileAsync(Stream stream, string fileName, string parentFileId, string supportingFileType)
        {
            return UploadSupportingFileAsync(stream, fileName, parentFileId, supportingFileType, CancellationToken.None);
        }

        public Task<ObsaDexFile> UploadAsync(Stream stream, string fileName, CancellationToken token)
        {
            return UploadPrivateAsync(stream, fileName, token);
        }

        public Task<ObsaDexFile> UploadSupportingFileAsync(Stream stream, string fileName, string parentFileId, string supportingFileType, CancellationToken token)
        {
            return UploadSupportingFilePrivateAsync(stream, fileName, parentFileId, supportingFileType, token);
        }

        /// <summary>
        /// Follows the same path as the file-path UploadAsync, but routes the opened stream to the
        /// supporting-file upload, which carries the parent id and type.
        /// </summary>
        private async Task<ObsaDexFile> UploadSupportingFilePrivateAsync(string filePath, string parentFileId, string supportingFileType, CancellationToken token, IFile file)
        {
            var exists = await file.ExistsAsync(filePath).ConfigureAwait(false);

            if (!exists)
            {
                throw new FileNotFoundException(string.Format("Could not find file {0} to upload", filePath));
            }

            Stream stream = await file.OpenReadAsync(filePath).ConfigureAwait(false);
            using (stream)
            {
                return await UploadSupportingFilePrivateAsync(stream, Path.GetFileName(filePath), parentFileId, supportingFileType, token).ConfigureAwait(false);
            }
        }

        private Task<ObsaDexFile> UploadPrivateAsync(Stream stream, string fileName, CancellationToken token)
        {
            // The client-wide hint, shared storage id and assessment flag are copied when the
            // upload starts. Later changes to these properties don't affect an upload already
            // running.
            var uploadDetails = new NewUploadDetails(fileName)
            {
                MultiplexingHint = MultiplexingHint,
                SharedStorageId = SharedStorageId,
                ShouldGenerateAssessment = ShouldGenerateAssessment
            };

            return UploadAsync(stream, fileName, token, uploadDetails);
        }

        private Task<ObsaDexFile> UploadSupportingFilePrivateAsync(Stream stream, string fileName, string parentFileId, string supportingFileType, CancellationToken token)
        {
            // Same as UploadPrivateAsync, except the details also carry the parent file id and
            // supporting file type.
            var uploadDetails = new NewUploadDetails(fileName, parentFileId, supportingFileType)
                                    {
                                        MultiplexingHint = MultiplexingHint,
                                        SharedStorageId = SharedStorageId,
                                        ShouldGenerateAssessment = ShouldGenerateAssessment
                                    };

            return UploadAsync(stream, fileName, token, uploadDetails);
        }

        private async Task<ObsaDexFile> UploadAsync(Stream stream, string fileName, CancellationToken token, NewUploadDetails uploadDetails)
        {
            // Seeking is required because each chunk is read by seeking to its own offset. It also
            // lets stream.Length be read for sizing and progress.
            if (!stream.CanRead || !stream.CanSeek)
            {
                throw new ArgumentException("Unsupported stream type given.");
            }

            // The file id returned here identifies the upload in every later chunk, complete,
            // metadata and delete call.
            var result = await StorageApi.NewUploadAsync(uploadDetails).ConfigureAwait(false);
            string fileId = result.FileId;

            var totalBytes = stream.Length;
            // Reports zero bytes so listeners see the total size before any chunk is sent.
            OnUploadProgressChanged(new UploadProgressEventArgs(fileName, totalBytes, 0));

            var calculator = new ExpectedChunkCalculator(ChunkSize);
            // The full list is kept for every CompleteAsync call, while chunksRemainingToUpload
            // shrinks to only the missing chunks after a failed completion.
            List<ChunkMetadata> chunkMetadataForFile = calculator.Calculate(totalBytes);
            List<ChunkMetadata> chunksRemainingToUpload = chunkMetadataForFile;
            OperationCanceledException cancelException = null;
            try
            {
                // Each pass uploads the remaining chunks and then tries to complete. With the
                // default of 3, there are at most three upload passes and three completion
                // attempts. With MaxUploadRetries set to 0, no chunk is sent and the method goes
                // straight to UploadFailedException.
                for (int retryCount = 0; retryCount < MaxUploadRetries; retryCount++)
                {
                    await UploadChunksAsync(fileId, stream, chunksRemainingToUpload, fileName, totalBytes, token).ConfigureAwait(false);
                    try
                    {
                        // The whole chunk list is always sent here, even on a retry pass that
                        // re-uploaded only a few chunks.
                        await StorageApi.CompleteAsync(fileId, chunkMetadataForFile, ConflictHandlingMode.ForceReUpload).ConfigureAwait(false);
                        OnUploadComplete(new UploadCompletedEventArgs(fileName));
                        // The content URI isn't part of the completion result, so it is fetched by
                        // a separate metadata call after completion succeeds.
                        Uri fileUri = await GetContentUriAsync(fileId).ConfigureAwait(false);
                        var uploadedFile = new ObsaDexFile {Id = fileId, ContentUrl = fileUri.AbsoluteUri};
                        return uploadedFile;
                    }
                    catch (MissingChunksException exception)
                    {
                        // The next loop pass uploads only these chunks.
                        chunksRemainingToUpload = exception.MissingChunks;
                    }
                }
            }
            catch (OperationCanceledException exception)
            {
                // The exception is kept so that the file can be deleted by an awaited call outside
                // the catch block.
                cancelException = exception;
            }

            // Only cancellation triggers deletion. Any other exception from the chunk uploads
            // leaves the method directly and leaves the registered file in place.
            if (cancelException != null)
            {
                await StorageApi.DeleteFileAsync(fileId).ConfigureAwait(false);
                throw cancelException;
            }

            // Reached only when every pass ended with MissingChunksException.
            var errorMessage = string.Format("Upload failed exceeded max retry count: {0}", MaxUploadRetries);
            throw new UploadFailedException(errorMessage);
        }

        /// <summary>
        /// Returns the ContentUri from the file's metadata. A null id throws synchronously, before
        /// any request is made.
        /// </summary>
        public Task<Uri> GetContentUriAsync(string fileId)
        {
            if (fileId == null)
            {
                throw new ArgumentNullException("fileId", "FileId cannot be null.");
            }

            return StorageApi.GetFileMetadataAsync(fileId)
                .ContinueAndPropagateExceptions(result => result.ContentUri);
        }

        /// <summary>
        /// The file name and content type default to empty strings.
        /// </summary>
        public Task<ObsaDexFile> CreateFileFromUrlAsync(string fileUrl)
        {
            return CreateFileFromUrlAsync(fileUrl, string.Empty, string.Empty);
        }

        public Task<ObsaDexFile> CreateFileFromUrlAysnc(string fileUrl, string contentType)
        {
            return CreateFileFromUrlAsync(fileUrl, string.Empty, contentType);
        }

        public Task<ObsaDexFile> CreateFileFromUrlAsync(string fileUrl, string fileName, string contentType)
        {
            Uri uriCheck;
            // Only absolute URIs pass. A relative value such as "files/a.png" throws
            // ArgumentException synchronously, before any request is made.
            if(!Uri.TryCreate(fileUrl, UriKind.Absolute, out uriCheck))
            {
                throw new ArgumentException("fileUrl must be a valid URI.", "fileUrl");
            }

            var apiCallTask = StorageApi.NewUploadFromUrlAsync(
                new NewUploadFromUrlDetails
                    {
                        FileUrl = fileUrl,
                        MultiplexingHint = MultiplexingHint,
                        ShouldGenerateAssessment = ShouldGenerateAssessment,
                        ContentType = contentType,
                        FileName = fileName
                    });

            // Maps the API result's id and URI into an ObsaDexFile when the task completes.
            return apiCallTask.ContinueAndPropagateExceptions(file => new ObsaDexFile { Id = file.FileId, ContentUrl = file.FileUri });
        }

        public Task<ObsaDexFile> CreateFileFromDestinationAndPublishIdAsync(string destinationId, string publishId)
        {
            // Null, empty and whitespace-only ids are all rejected here, before any request is
            // made.
            if (string.IsNullOrWhiteSpace(destinationId))
            {
                throw new ArgumentException("DestinationId cannot be null or empty.", "destinationId");
            }

            if (string.IsNullOrWhiteSpace(publishId))
            {
                throw new ArgumentException("PublishId cannot be null or empty.", "publishId");
            }

            var apiCallTask = StorageApi.NewUploadFromDestinationAndPublishIdAsync(
                new NewUploadFromDestinationAndPublishDetails
                    {
                        DestinationId = destinationId,
                        PublishId = publishId,
                        MultiplexingHint = MultiplexingHint,
                        ShouldGenerateAssessment = ShouldGenerateAssessment,
                    });

            return apiCallTask.ContinueAndPropagateExceptions(file => new ObsaDexFile { Id = file.FileId, ContentUrl = file.FileUri });
        }

        /// <summary>
        /// Answers from the IsComplete flag in the file's metadata.
        /// </summary>
        public Task<bool> IsFileCompleteAsync(string fileId)
        {
            if (string.IsNullOrWhiteSpace(fileId))
            {
                throw new ArgumentException("FileId cannot be null or whitespace.", "fileId");
            }

            return StorageApi.GetFileMetadataAsync(fileId)
                .ContinueAndPropagateExceptions(result => result.IsComplete);
        }

        public Task<ObsaDexFile> CopyFileAsync(string existingFileId)
        {
            // The copy is made by the API from the existing id, and the same assessment flag as
            // uploads is passed along.
            var apiCallTask = StorageApi.CopyFileAsync(new CopyFileDetails
                                          {
                                              ExistingFileId = existingFileId,
                                              ShouldGenerateAssessment = ShouldGenerateAssessment,
                                          });

            return apiCallTask.ContinueAndPropagateExceptions(result => new ObsaDexFile{ ContentUrl = result.FileUri, Id = result.FileId});
        }

        /// <summary>
        /// The method can also be called after a cancelled upload has already deleted the file,
        /// since it only forwards the id.
        /// </summary>
        public Task DeleteFileAsync(string fileId)
        {
            if (string.IsNullOrWhiteSpace(fileId))
            {
                throw new ArgumentException("FileId cannot be null or whitespace.", "fileId");
            }

            return StorageApi.DeleteFileAsync(fileId);
        }

        public event EventHandler<UploadProgressEventArgs> UploadProgressChanged;

        /// <summary>
        /// Copying the delegate into a local first means that a subscriber removed between the null
        /// check and the call can't cause a NullReferenceException.
        /// </summary>
        protected virtual void OnUploadProgressChanged(UploadProgressEventArgs e)
        {
            var handler = UploadProgressChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<UploadCompletedEventArgs> UploadCompleted;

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

            return StorageApi.ChangeFileOwnerAsync(fileId, newObsaDexId);
        }

        /// <summary>
        /// Raised once per successful upload, right after CompleteAsync succeeds and before the
        /// content URI is fetched.
        /// </summary>
        protected virtual void OnUploadComplete(UploadCompletedEventArgs e)
        {
            var handler = UploadCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        ///     Gets/Sets the  number of chunks per request. Defaults to 1.
        /// </summary>
        /// <exception cref="ArgumentException">If value is 0.</exception>
        private uint _chunksPerRequest = 1;

        /// <summary>
        /// Accepted range is 1 to MaxNumChunksPerRequest (16). This sets how many chunks
        /// ChunkBatcher groups into one request.
        /// </summary>
        public uint ChunksPerRequest
        {
            get { return _chunksPerRequest; }
            set
            {
                if (value == 0)
                {
                    throw new ArgumentException("Chunks per request cannot be 0.", "value");
                }
                if (value > MaxNumChunksPerRequest)
                {
                    throw new ArgumentException(string.Format("Chunks per request cannot exceed {0}", MaxNumChunksPerRequest), "value");
                }
                _chunksPerRequest = value;
            }
        }

        private async Task UploadChunksAsync(string fileId, Stream stream, IEnumerable<ChunkMetadata> chunks, string filename, long totalBytes, CancellationToken token)
        {
            // The reader seeks the shared stream, so chunk reads must never overlap on that
            // stream.
            Func<ChunkMetadata, ChunkData> chunkReader = chunkMetaData => ReadChunkFromStream(fileId, stream, chunkMetaData);
            var batcher = new ChunkBatcher(ChunksPerRequest);
            // Select is deferred, so the chunk bytes are read only when the batcher enumerates the
            // sequence, not at this line.
            IEnumerable<IChunkBatch> batches = batcher.PartitionChunksIntoBatches(chunks.Select(chunkReader));

            // NOTE: We can't get the Length from the stream if it has been disposed so I added this variable to not go through the chunks again.
            var totalUploadedBytes = 0L;
            var tasks = new List<Task>();
            // The semaphore caps in-flight batch uploads at MaxConcurrentRequestsPerUpload. With
            // the default of 4, the fifth batch waits until one of the first four releases its
            // slot.
            using (var semaphore = new SemaphoreSlim(MaxConcurrentRequestsPerUpload))
            {
                foreach (var batch in batches)
                {
                    // Checks for cancellation before each batch. WaitAsync(token) also throws
                    // OperationCanceledException if cancellation happens while waiting for a slot.
                    token.ThrowIfCancellationRequested();

                    await semaphore.WaitAsync(token).ConfigureAwait(false); // if we're already running max concurrent requests, wait before adding more chunks to queue
                    var localBatch = batch; // Store it in a separate variable so it doesn't capture the loop variable as a closure.
                    var task = Task.Run(async () =>
                    {
                        try
                        {
                            await localBatch.UploadToAsync(StorageApi).ConfigureAwait(false);
                        }
                        finally
                        {
                            // Releasing in finally frees the slot even when an upload throws, so
                            // later batches don't wait forever.
                            semaphore.Release();
                        }
                    }, token);
                    tasks.Add(task);
                    // Progress counts bytes handed to upload tasks, not bytes confirmed by the
                    // API. It can reach totalBytes while the last batches are still in flight.
                    totalUploadedBytes += localBatch.Size;
                    OnUploadProgressChanged(new UploadProgressEventArgs(filename, totalBytes, totalUploadedBytes));
                }

                // The await stays inside the using block, so the semaphore is disposed only after
                // every task has finished. If any batch fails, awaiting WhenAll rethrows its
                // exception to UploadAsync.
                await Task.WhenAll(tasks.ToArray()).ConfigureAwait(false);                
            }
        }

        private ChunkData ReadChunkFromStream(string fileId, Stream stream, ChunkMetadata chunkMetadata)
        {
            // Chunk i starts at i * ChunkSize. For example, index 2 with 4,194,304-byte chunks
            // seeks to byte 8,388,608. Index is multiplied as an int, so the offset must fit in an
            // int.
            stream.Seek(chunkMetadata.Index*ChunkSize, SeekOrigin.Begin);
            byte[] bytes = ReadBytes(stream, chunkMetadata.SizeInBytes);

            return new ChunkData(fileId, chunkMetadata.Index, bytes);
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than requested, so the loop keeps reading until the
        /// exact count is filled. For example, a 4,194,304-byte request might arrive as 65,536
        /// bytes and then the remainder.
        /// </summary>
        private static byte[] ReadBytes(Stream stream, int bytes)
        {
            var bytesRead = new byte[bytes];
            int actualRead = 0;
            while (actualRead < bytes)
            {
                var justRead = stream.Read(bytesRead, actualRead, bytes - actualRead);
                // A zero-byte read means the stream ended before the chunk was full, so the method
                // throws instead of returning a short buffer.
                if (justRead == 0)
                {
                    throw new ArgumentException(string.Format("Expected stream to contain {0} more bytes, but hit end of stream after {1} bytes", bytes, actualRead));
                }
                actualRead += justRead;
            }
            return bytesRead;
        }
    }
}
