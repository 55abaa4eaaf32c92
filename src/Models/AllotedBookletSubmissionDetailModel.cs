/*
 * Records a booklet's submission for a subject and valuation type: where the booklet was uploaded,
 * comments, the submission type and the time.
 */
using System;

namespace ePen.Models
{
    public class AllotedBookletSubmissionDetailModel
    {
        public string BookletCode { get; set; }
        public string SubjectCode { get; set; }
        public string ValuationTypeCode { get; set; }
        public string BookletUploadedPath { get; set; }
        public string Comments { get; set; }
        public BookletSubmissionTypes SubmissionType { get; set; }
        public DateTime SubmittedOn { get; set; }
        public AllotedBookletModel AllotedBooklet { get; set; }
    }
}
