/*
 * A subject with its titles and status, linked to the examinations offering it, its candidates,
 * valuation days, valuator settings and the courses that include it.
 */
using ePen.Models.Enums;
using System.Collections.Generic;

namespace ePen.Models
{
    public class SubjectModel
    {
        public string Code { get; set; }
        public string DisplayTitle { get; set; }
        public string Title { get; set; }
        public SubjectStatuses Status { get; set; }
        public ICollection<ExaminationSubjectModel> ExaminationSubjects { get; set; }
        public ICollection<CandidateSubjectModel> CandidatesSubject { get; set; }
        public ICollection<ValuationDayModel> ValuationDays { get; set; }
        public ICollection<ValuatorSettingModel> ValuatorSettings { get; set; }
        public ICollection<CourseSubjectModel> CourseSubjects { get; set; }
    }
}
