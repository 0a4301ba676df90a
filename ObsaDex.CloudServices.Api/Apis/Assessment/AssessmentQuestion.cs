/*
 * Models one question with its type, text, answers and optional correct-answer index, and gives
 * value equality across all of these. The type is written to JSON as its enum name rather than a
 * number, and the correct answer can be read as a single-bit mask in string form.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ObsaDex.CloudServices.Api.Apis.Assessment
{
    public class AssessmentQuestion : System.IEquatable<AssessmentQuestion>
    {
        /// <summary>
        /// Upper bound on answers; IsOverMaxNumberAnswers flags only lists longer than this, so 16
        /// answers is allowed and 17 is over.
        /// </summary>
        const int _maxAnswerCount = 16;

        public int Id { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public QuestionType Type { get; set; }

        public int ElapsedTimeMilliseconds { get; set; }

        public string Text { get; set; }

        public List<AssessmentAnswer> Answers { get; set; }

        public int? CorrectAnswerIndex { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsOverMaxNumberAnswers
        {
            get
            {
                return Answers.Count > _maxAnswerCount;
            }
        }

        /// <summary>
        /// Encodes the correct answer as a bit mask in decimal text: index 0 gives "1" and index 3
        /// gives "8". A question without choices gives an empty string, and a choice question with
        /// no index gives "0", meaning no bit is set.
        /// </summary>
        public string CorrectAnswerIndexBitShifted
        {
            get
            {
                if (!HasChoices())
                {
                    return string.Empty;
                }

                if (!CorrectAnswerIndex.HasValue)
                {
                    return "0";
                }

                int? shift = 1 << CorrectAnswerIndex;
                return shift.ToString();
            }
        }

        public bool HasChoices()
        {
            return Type == QuestionType.MultipleChoice || Type == QuestionType.TrueFalse;
        }

        public AssessmentQuestion()
        {
            // Starts with an empty list so that Answers.Count and the equality check work on a
            // fresh question.
            Answers = new List<AssessmentAnswer>();
        }

        public bool Equals(AssessmentQuestion other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Answers are compared in order, each with its own equality, so the same answers in
            // another order make the two questions unequal.
            return Id == other.Id && Type == other.Type && ElapsedTimeMilliseconds == other.ElapsedTimeMilliseconds && string.Equals(Text, other.Text) && Enumerable.SequenceEqual(Answers, other.Answers) && CorrectAnswerIndex == other.CorrectAnswerIndex && IsDeleted.Equals(other.IsDeleted);
        }
    }
}
