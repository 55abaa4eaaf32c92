/*
 * The question paper for one examination subject: its code, title, maximum marks, file path, and
 * its sections, each of which holds questions.
 */
using System.Collections.Generic;

namespace ePen.Models
{
    public class QuestionPaperModel
    {
        public string ExaminationCode { get; set; }
        public string SubjectCode { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public double MaxMarks { get; set; }
        public string QPFilePath { get; set; }
        public ExaminationSubjectModel ExaminationSubject { get; set; }
        public ICollection<QuestionPaperSectionModel> QPSections { get; set; }
    }
}
