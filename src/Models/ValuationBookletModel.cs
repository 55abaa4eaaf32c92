/*
 * Tracks one booklet's valuation status under a valuation type and subject, with a link to its
 * allotment details.
 */
namespace ePen.Models
{
    public class ValuationBookletModel
    {
        public string ValuationTypeCode { get; set; }
        public string SubjectCode { get; set; }
        public string BookletCode { get; set; }
        public BookletValuationStatuses ValuationStatus { get; set; }
        public ValuationTypeModel ValuationType { get; set; }
        public BookletModel Booklet { get; set; }
        public AllotedBookletModel AllotedDetails { get; set; }
    }
}
