/*
 * A course with its titles, status and a stored subject count, linked to the examinations that
 * include it, its subjects and its enrolled candidates.
 */
using ePen.Models.Enums;
using System.Collections.Generic;

namespace ePen.Models
{
    public class CourseModel
    {
        public string Code { get; set; }
        public string Title { get; set; }
        public string DisplayTitle { get; set; }
        /// <summary>
        /// A stored value, not computed from CourseSubjects.
        /// </summary>
        public int TotalSubjects { get; set; }
        public CourseStatuses Status { get; set; }
        public ICollection<ExaminationCourseModel> Examinations { get; set; }
        public ICollection<CourseSubjectModel> CourseSubjects { get; set; }
        public ICollection<CandidateModel> Candidates { get; set; }
    }
}
