/*
 * Records one page visit within an allotted booklet: the entry and exit times, and the scores
 * entered on that page.
 */
using System;
using System.Collections.Generic;

namespace ePen.Models
{
    public class AllotedBookletPageNavigationModel
    {
        public long PageNavigationId { get; set; }
        public string BookletCode { get; set; }
        public string SubjectCode { get; set; }
        public string ValuationTypeCode { get; set; }
        public string IPAddress { get; set; }
        public int PageIndex { get; set; }
        public bool? IsEmptyPage { get; set; }
        public DateTime InTime { get; set; }
        public DateTime OutTime { get; set; }
        /// <summary>
        /// Computed on each read as OutTime minus InTime. For example, 10:00:00 to 10:02:30 gives 2
        /// min 30 s, and the result is negative if OutTime is earlier.
        /// </summary>
        public TimeSpan TimeSpent { get { return this.OutTime.Subtract(this.InTime); } }
        public AllotedBookletModel AllotedBooklet { get; set; }
        public ICollection<AllotedBookletPageScoreModel> PageScores { get; set; }
    }
}
