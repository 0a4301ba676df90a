/*
 * Describes one assessment: its edit and results links, creation time, publication and grading
 * flags, media details, contact email and question sets keyed by an integer. It can be built empty
 * and filled property by property, or built from the result of a create call, which seeds only the
 * fields that result carries.
 */
using System;
using System.Collections.Generic;

namespace ObsaDex.CloudServices.Api.Apis.Assessment
{
    public class AssessmentModel
    {
        public Uri EditUrl { get; set; }

        public Uri ResultsUrl { get; set; }

        public DateTime? CreateDate { get; set; }

        public bool HasBeenPublished { get; set; }

        public string Id { get; set; }

        public string Title { get; set; }

        public Dictionary<int, List<AssessmentQuestion>> QuestionSets { get; set; }

        public bool IsGradable { get; set; }

        public bool CanEdit { get; set; }

        public string Email { get; set; }

        public string MediaUrl { get; set; }

        public bool RequireUserId { get; set; }

        public bool SendNightlyEmail { get; set; }

        public bool IsGraded { get; set; }

        public string MediaType { get; set; }

        public bool HasUnpublishedChanges { get; set; }

        public bool IncludeLinkToResultsServiceInEmail { get; set; }

        public string ObsaDexId { get; set; }

        public TimeSpan? Duration { get; set; }

        public AssessmentModel() { }

        /// <summary>
        /// Copies the id and both links from the create result, stamps the creation time in UTC and
        /// marks the assessment unpublished; every other property keeps its default, so
        /// QuestionSets stays null until it is set.
        /// </summary>
        public AssessmentModel(CreateAssessmentResponseModel result)
        {
            Id = result.Id;
            HasBeenPublished = false;
            CreateDate = DateTime.UtcNow;
            EditUrl = result.EditUrl;
            ResultsUrl = result.ResultsUrl;
        }
    }
}
