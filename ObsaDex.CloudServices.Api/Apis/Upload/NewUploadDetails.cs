/*
 * JSON body describing a new file upload. The file name is fixed at construction, and an optional
 * parent id and supporting-file type are set together by the three-argument constructor. Optional
 * fields are left out of the JSON when null or default; for the bool ShouldGenerateAssessment,
 * that means false is never written and only true is.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ObsaDex.CloudServices.Sdk.Common;

namespace ObsaDex.CloudServices.Api.Apis.Upload
{
    public class NewUploadDetails
    {
        public NewUploadDetails(string fileName)
        {
            FileName = fileName;
        }

        /// <summary>
        /// ParentId and SupportingFileType have private setters, so from outside the class this
        /// constructor is the only way to set them. The plain string type accepts any value, such
        /// as those in SupportingFileType.
        /// </summary>
        public NewUploadDetails(string fileName, string parentId, string supportingFileType) : this(fileName)
        {
            ParentId = parentId;
            SupportingFileType = supportingFileType;
        }

        [JsonProperty("fileName")]
        public string FileName { get; private set; }

        /// <summary>
        /// MultiplexingHint is written through UInt32StringConverter rather than as a plain object.
        /// </summary>
        [JsonConverter(typeof(UInt32StringConverter))]
        [JsonProperty("multiplexingHint", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public IMultiplexingHint MultiplexingHint { get; set; }

        [JsonProperty("sharedStorageId", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public string SharedStorageId { get; set; }

        [JsonProperty("parentId", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public string ParentId { get; private set; }

        [JsonProperty("supportingFileType", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public string SupportingFileType { get; private set; }

        [JsonProperty("generateAssessment", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public bool ShouldGenerateAssessment { get; set; }
    }
}
