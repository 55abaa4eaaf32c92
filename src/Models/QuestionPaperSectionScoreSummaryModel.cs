/*
 * The per-section result for one booklet under a subject and valuation type: questions attempted
 * and marks in that section, linked to the booklet's overall summary and to the individual
 * question scores.
 */
using System;
using System.Collections.Generic;

namespace ePen.Models
{
    public class QuestionPaperSectionScoreSummaryModel
    {
        public string BookletCode { get; set; }
        public string SubjectCode { get; set; }
        public string ValuationTypeCode { get; set; }
        public int QuestionPaperSectionId { get; set; }
        public int QuestionsAttempted { get; set; }
        public double TotalMarksScored { get; set; }
        public DateTime UpdatedOn { get; set; }
        public AllotedBookletScoreSummaryModel AllotedBookletScoreSummary { get; set; }
        public QuestionPaperSectionModel QPSection { get; set; }
        public ICollection<QuestionPaperQuestionScoreModel> QuestionsScore { get; set; }
    }
}
