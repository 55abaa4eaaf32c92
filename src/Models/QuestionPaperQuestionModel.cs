/*
 * A question on a question paper with its order, text, hints, maximum marks and grouping indexes,
 * plus the scores recorded against it.
 */
using System.Collections.Generic;
using System.Linq;

namespace ePen.Models
{
    public class QuestionPaperQuestionModel
    {
        public int QuestionPaperQuestionId { get; set; }
        public int OrderIndex { get; set; }
        public string DisplayTitle { get; set; }
        public string DisplayText { get; set; }
        public string AnswerHints { get; set; }
        public double MaxMarks { get; set; }
        public int GroupIndex01 { get; set; }
        public int GroupIndex02 { get; set; }
        public int GroupIndex03 { get; set; }
        public int AnswerableQuestions { get; set; }
        public int QuestionPaperSectionId { get; set; }
        public QuestionPaperSectionModel QPSection { get; set; }
        public ICollection<AllotedBookletPageScoreModel> PageScores { get; set; }
        /// <summary>
        /// Reads only the first entry of Scores and gives 0 when Scores is empty. Scores must not
        /// be null, and any entries after the first are ignored.
        /// </summary>
        public double MarksScored { get { return this.Scores.Count == 0 ? 0 : this.Scores.First().MarksScored; } }
        /// <summary>
        /// Likewise returns false when Scores is empty.
        /// </summary>
        public bool IsAttempted { get { return this.Scores.Count == 0 ? false : this.Scores.First().IsAttempted; } }
        public ICollection<QuestionPaperQuestionScoreModel> Scores { get; set; }
    }
}
