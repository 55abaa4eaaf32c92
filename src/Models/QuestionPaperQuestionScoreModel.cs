/*
 * A valuator's score for one question of a booklet, with the page it was given on, its times, and
 * whether it counts toward the total.
 */
using System;

namespace ePen.Models
{
    public class QuestionPaperQuestionScoreModel
    {
        public int QuestionPaperQuestionId { get; set; }
        public bool IsAttempted { get; set; }
        public double MarksScored { get; set; }
        /// <summary>
        /// Lets a score be kept while being left out of totals.
        /// </summary>
        public bool IsConsideredForTotal { get; set; }
        public int PageIndex { get; set; }
        public DateTime ScoredTime { get; set; }
        public DateTime UpdatedOn { get; set; }
        public string BookletCode { get; set; }
        public string SubjectCode { get; set; }
        public string ValuationTypeCode { get; set; }
        public string ValuatorCode { get; set; }
        public int QuestionPaperSectionId { get; set; }
        /// <summary>
        /// These three read through QPQuestion, so QPQuestion must be non-null whenever any of them
        /// is read.
        /// </summary>
        public string DisplayNo { get { return this.QPQuestion.DisplayTitle; } }
        public QuestionPaperSectionModel QPSection { get { return this.QPQuestion.QPSection; } }
        public double MaxMarks { get { return this.QPQuestion.MaxMarks; } }
        public QuestionPaperSectionScoreSummaryModel SectionScoreSummary { get; set; }
        public QuestionPaperQuestionModel QPQuestion { get; set; }
    }
}
