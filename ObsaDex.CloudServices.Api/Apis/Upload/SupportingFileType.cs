/*
 * String values for the kinds of supporting file, usable as the SupportingFileType of
 * NewUploadDetails.
 */
namespace ObsaDex.CloudServices.Api.Apis.Upload
{
    public static class SupportingFileType
    {
        public static readonly string Thumbnail = "thumbnail";
        public static readonly string Xmp = "xmp";
        public static readonly string EncodedMedia = "encodedMedia";
    }
}
