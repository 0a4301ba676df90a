/*
 * Holds the text of one assessment answer.
 */
namespace ObsaDex.CloudServices.Api.Apis.Assessment
{
	public class AssessmentAnswer
	{
		public string AnswerText { get; set; }
	}
}
