/*
 * Holds the mark a booklet scored on one question for a subject and valuation type, with
 * references to the booklet and the question.
 */
namespace ePen.Models
{
    public class AllotedBookletScoreModel
    {
        public string BookletCode { get; set; }
        public string SubjectCode { get; set; }
        public string ValuationTypeCode { get; set; }
        public int QuestionPaperQuestionId { get; set; }
        public double MarkScored { get; set; }
        public AllotedBookletModel AllotedBooklet { get; set; }
        public QuestionPaperQuestionModel QPQuestion { get; set; }
    }
}
