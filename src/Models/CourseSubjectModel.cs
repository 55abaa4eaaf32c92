/*
 * Joins a course to a subject and flags whether the subject is compulsory in that course.
 */
namespace ePen.Models
{
    public class CourseSubjectModel
    {
        public string CourseCode { get; set; }
        public string SubjectCode { get; set; }
        public bool IsCompulsary { get; set; }
        public CourseModel Course { get; set; }
        public SubjectModel Subject { get; set; }
    }
}
