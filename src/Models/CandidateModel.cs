/*
 * A candidate identified by RegistrationNo, enrolled in one course through CourseCode, with the
 * subjects they take.
 */
using System.Collections.Generic;

namespace ePen.Models
{
    public class CandidateModel
    {
        public string RegistrationNo { get; set; }
        public string FullName { get; set; }
        public string CourseCode { get; set; }
        public CourseModel Course { get; set; }
        public ICollection<CandidateSubjectModel> Subjects { get; set; }
    }
}
