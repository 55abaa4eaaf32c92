/*
 * Links a candidate's registration and subject to the booklet they wrote, with its status,
 * examination and region, and holds references to each of those records.
 */
using System;

namespace ePen.Models
{
    public class CandidateBookletModel
    {
        public string RegistrationNo { get; set; }
        public string SubjectCode { get; set; }
        public string BookletCode { get; set; }
        public CandidateBookletStatuses Status { get; set; }
        public String ExaminationCode { get; set; }
        public String RegionCode { get; set; }
        public CandidateSubjectModel CandidateSubject { get; set; }
        public ExaminationModel Examination { get; set; }
        public RegionModel Region { get; set; }
        public BookletModel Booklet { get; set; }
    }
}
