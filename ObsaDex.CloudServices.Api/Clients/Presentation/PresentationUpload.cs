/*
 * Finishes a presentation whose share already exists. CompleteAsync uploads the files through the
 * storage client, points the share at the uploaded media file, then posts a media record listing
 * the uploaded ids. The id properties start from the ShareResponse and are overwritten as
 * CompleteAsync runs, so they reflect the upload only after it returns. Share failures are wrapped
 * in CompletePresentationFailedException with the inner message copied into its text.
 */
namespace ObsaDex.CloudServices.Api.Clients.Presentation
{
    using System;
    using System.Threading.Tasks;
    using Apis.Presentation;
    using Models;
    using SystemWrapper;
    using Upload;

    public class PresentationUpload
    {
        private readonly IMediaApi _mediaApi;
        private readonly IStorageClient _storageClient;
        private readonly IShareApi _shareApi;

        public string FileId { get; private set; }

        public string PosterId { get; private set; }

        public string SpriteId { get; private set; }

        public string XmpId { get; private set; }

        public string FileUri { get; private set; }

        public string ShareHash { get; private set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Privacy { get; set; }

        /// <summary>
        /// FileId starts as the share's and is replaced by the uploaded media id in CompleteAsync;
        /// Description starts null because the share supplies none.
        /// </summary>
        public PresentationUpload(ShareResponse share, IMediaApi mediaApi, IStorageClient storageClient,
            IShareApi shareApi)
        {
            FileId = share.FileId;
            FileUri = share.Url;
            ShareHash = share.Hash;
            Title = share.Title;
            Privacy = share.Privacy;
            _mediaApi = mediaApi;
            _storageClient = storageClient;
            _shareApi = shareApi;
        }

        public Task CompleteAsync(string mediaPath, IFile file)
        {
            // Uploads only the media file; the null poster, sprite and xmp paths leave those ids
            // null.
            return CompleteAsync(mediaPath, null, null, null, file);
        }

        public async Task CompleteAsync(string mediaPath, string posterPath, string spritePath, string xmpPath, IFile file)
        {
            // Uploads run one after another: media first, which throws ArgumentException on an
            // empty path before anything is sent, then poster, xmp and sprite, each left null when
            // its path is empty. If an upload throws, no later step runs.
            FileId = await ValidateAndUploadRequiredFileAsync(mediaPath, file).ConfigureAwait(false);
            PosterId = await ValidateAndUploadOptionalFileAsync(posterPath, file).ConfigureAwait(false);
            XmpId = await ValidateAndUploadOptionalFileAsync(xmpPath, file).ConfigureAwait(false);
            SpriteId = await ValidateAndUploadOptionalFileAsync(spritePath, file).ConfigureAwait(false);

            // Update the share
            try
            {
                // Must follow the uploads, since the share, found by ShareHash, is updated with
                // the newly uploaded FileId and the current Privacy.
                var shareRequest = new UpdateShareRequest();
                shareRequest.FileId = FileId;
                shareRequest.Privacy = Privacy;
                await _shareApi.UpdateShareAsync(ShareHash, shareRequest).ConfigureAwait(false);
            }
            catch (UpdateShareException serviceException)
            {
                throw new CompletePresentationFailedException(
                    string.Format("Share API call failed. Inner Exception Message: {0}", serviceException.Message), serviceException);
            }
            catch (Exception e)
            {
                // Any other failure, including one raised while building the request, is wrapped
                // the same way with a different message.
                throw new CompletePresentationFailedException(
                    string.Format("Share API call request failed with unexpected exception. Inner Exception Message: {0}", e.Message), e);
            }

            // Post medium
            var mediaInfo = new MediaInfo
            {
                Title = Title,
                Description = Description,
                VideoId = FileId,
                XmpId = XmpId,
                PosterId = PosterId,
                SpriteId = SpriteId
            };
            // Runs only after the share update succeeded; only PostMediaException is wrapped here,
            // so other exceptions reach the caller as thrown.
            try
            {
                await _mediaApi.PostMediaAsync(mediaInfo).ConfigureAwait(false);
            }
            catch (PostMediaException postMediaException)
            {
                throw new CompletePresentationFailedException(
                    string.Format("PostMedia API call failed. Inner Exception Message: {0}", postMediaException.Message), postMediaException);
            }
        }

        private async Task<string> ValidateAndUploadOptionalFileAsync(string filePath, IFile file)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return null;
            }

            var obsaDexFile = await _storageClient.UploadAsync(filePath, file).ConfigureAwait(false);
            return obsaDexFile.Id;
        }

        private async Task<string> ValidateAndUploadRequiredFileAsync(string filePath, IFile file)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentException("File is required", nameof(filePath));
            }

            var obsaDexFile = await _storageClient.UploadAsync(filePath, file).ConfigureAwait(false);
            return obsaDexFile.Id;
        }
    }
}
