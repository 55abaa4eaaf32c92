/*
 * A subject as offered in one examination, keyed by both codes, with its report title, minimum
 * submission time, valuation status, question paper, booklets and valuation types.
 */
using ePen.Models.Enums;
using System.Collections.Generic;

namespace ePen.Models
{
    public class ExaminationSubjectModel
    {
        public string ExaminationCode { get; set; }
        public string SubjectCode { get; set; }
        public string ReportTitle { get; set; }
        /// <summary>
        /// A plain int whose unit this class does not fix.
        /// </summary>
        public int MinimumSubmissionTime { get; set; }
        public SubjectValuationStatuses Status { get; set; }
        public ExaminationModel Examination { get; set; }
        public SubjectModel Subject { get; set; }
        public ICollection<BookletModel> Booklets { get; set; }
        public QuestionPaperModel QP { get; set; }
        public ICollection<ExaminationSubjectValuationTypeModel> ExamSubjectValuationTypes { get; set; }
    }
}
