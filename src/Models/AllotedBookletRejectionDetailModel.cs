/*
 * Records why an allotted booklet was rejected, identified by its booklet, subject and valuation
 * type codes, with free-text feedback and the time of rejection.
 */
using System;

namespace ePen.Models
{
    public class AllotedBookletRejectionDetailModel
    {
        public String BookletCode { get; set; }
        public string SubjectCode { get; set; }
        public string ValuationTypeCode { get; set; }
        public AllotedBookletRejectionReasons RejectionReason { get; set; }
        public String Feedback { get; set; }
        public DateTime RejectedOn { get; set; }
        public AllotedBookletModel AllotedBooklet { get; set; }
    }
}
