/*
 * A booklet taken up for retotalling under a subject and valuation type, with its booklet status
 * and retotalling progress.
 */
namespace ePen.Models
{
    public class RetotallingBookletModel
    {
        public string ValuationTypeCode { get; set; }
        public string SubjectCode { get; set; }
        public string BookletCode { get; set; }
        public BookletStatuses BookletStatus { get; set; }
        public AllotedBookletModel AllotedBooklet { get; set; }
        public RetotallingBookletStatusModel RetotallingStatus { get; set; }
    }
}
