/*
 * Joins an examination to a course, with the title to use on that course's reports.
 */
namespace ePen.Models
{
    public class ExaminationCourseModel
    {
        public string CourseCode { get; set; }
        public string ExaminationCode { get; set; }
        public string ReportTitle { get; set; }
        public CourseModel Course { get; set; }
        public ExaminationModel Examination { get; set; }
   }
}
