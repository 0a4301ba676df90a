/*
 * StringEnumConverter makes Json.NET read and write these values as member names, not integers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ObsaDex.CloudServices.Api.Apis.Assessment
{
    [JsonConverter(typeof (StringEnumConverter))]
    public enum QuestionType
    {
        FillInTheBlank,

        ShortAnswer,

        MultipleChoice,

        TrueFalse
    }
}
