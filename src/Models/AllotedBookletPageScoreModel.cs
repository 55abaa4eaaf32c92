/*
 * One question's score entered during a page visit, linked to that visit by PageNavigationId and
 * to the question by QuestionPaperQuestionId.
 */
using System;

namespace ePen.Models
{
    public class AllotedBookletPageScoreModel
    {
        public long PageScoreId { get; set; }
        public long PageNavigationId { get; set; }
        public int QuestionPaperQuestionId { get; set; }
        public bool IsAttempted { get; set; }
        /// <summary>
        /// Nullable, so a missing earlier score is kept distinct from a score of zero.
        /// </summary>
        public double? PreviousScore { get; set; }
        public double MarksScored { get; set; }
        public DateTime UpdatedOn { get; set; }
        public AllotedBookletPageNavigationModel PageNavigation { get; set; }
        public QuestionPaperQuestionModel QPQuestion { get; set; }
    }
}
