/*
 * Summarises a booklet's valuation for a subject and valuation type: questions attempted, total
 * marks, last update time, and the per-section summaries held in QPSectionScores.
 */
using System;
using System.Collections.Generic;

namespace ePen.Models
{
    public class AllotedBookletScoreSummaryModel
    {
        public String BookletCode { get; set; }
        public string SubjectCode { get; set; }
        public string ValuationTypeCode { get; set; }
        public int TotalQuestionsAttempted { get; set; }
        public double TotalMarksScored { get; set; }
        public DateTime UpdatedOn { get; set; }
        public AllotedBookletModel AllotedBooklet { get; set; }
        public ICollection<QuestionPaperSectionScoreSummaryModel> QPSectionScores { get; set; }
    }
}
