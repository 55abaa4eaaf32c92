/*
 * Joins a candidate to one subject, flags whether it is mandatory, and links to the booklet
 * written for it.
 */
namespace ePen.Models
{
    public class CandidateSubjectModel
    {
        public string RegistrationNo { get; set; }
        public string SubjectCode { get; set; }
        public bool IsMandatory { get; set; }
        public CandidateModel Candidate { get; set; }
        public SubjectModel Subject { get; set; }
        public CandidateBookletModel CandidateBooklet { get; set; }
    }
}
