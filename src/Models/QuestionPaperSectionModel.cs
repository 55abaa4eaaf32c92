/*
 * A section of a question paper with its order, titles, count of answerable questions, total marks
 * and section type, holding its questions and per-booklet score summaries. ParentSectionId is
 * nullable and typed like QuestionPaperSectionId, so one section can refer to another.
 */
using System.Collections.Generic;

namespace ePen.Models
{
    public class QuestionPaperSectionModel
    {
        public int QuestionPaperSectionId { get; set; }
        public int OrderIndex { get; set; }
        public string DisplayTitle { get; set; }
        public string Title { get; set; }
        public int NoOfQuestionsAnswerable { get; set; }
        public double TotalMarks { get; set; }
        public QuestionSectionTypes SectionType { get; set; }
        public string ExaminationCode { get; set; }
        public string SubjectCode { get; set; }
        public int? ParentSectionId { get; set; }
        public QuestionPaperModel QP { get; set; }
        public ICollection<QuestionPaperQuestionModel> QPQuestions { get; set; }
        public ICollection<QuestionPaperSectionScoreSummaryModel> ScoreSummaries { get; set; }
    }
}
