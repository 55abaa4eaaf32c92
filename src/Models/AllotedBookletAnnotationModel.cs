namespace ePen.Models
{
    /// <summary>
    /// The annotations of one page of an allotted booklet, kept as the viewer's XMP text.
    /// </summary>
    public class AllotedBookletAnnotationModel
    {
        public long AnnotationId { get; set; }
        public string BookletCode { get; set; }
        public string SubjectCode { get; set; }
        public string ValuationTypeCode { get; set; }
        public int PageIndex { get; set; }
        public string AnnotationCode { get; set; }
    }
}
