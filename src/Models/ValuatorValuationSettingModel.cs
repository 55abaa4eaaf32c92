/*
 * Per-assignment valuation options for a valuator: upload folder, booklet caps per day, hour and
 * session, page rules, and which annotation tools are allowed, with their colours, sizes and font.
 */
namespace ePen.Models
{
    public class ValuatorValuationSettingModel
    {
        public string ValuatorCode { get; set; }
        public string ValuationTypeCode { get; set; }
        public string SubjectCode { get; set; }
        public string ExaminationCode { get; set; }
        public string UploadingBookletFolderPath { get; set; }
        /// <summary>
        /// Three separate caps, and nothing in this class relates them to one another.
        /// </summary>
        public int MaxBookletsPerDay { get; set; }
        public int MaxBookletsPerHour { get; set; }
        public int MaxBookletsPerSession { get; set; }
        /// <summary>
        /// Page rules: whether every page must be visited and whether empty pages must be marked.
        /// </summary>
        public bool ShouldVisitAllPages { get; set; }
        public bool ShouldMarkEmptyPages { get; set; }
        public bool CanViewPreviousScores { get; set; }
        /// <summary>
        /// Each Can* flag enables one drawing tool or option, and the value properties that follow
        /// hold the matching colours, sizes and font.
        /// </summary>
        public bool CanDrawCross { get; set; }
        public bool CanDrawTick { get; set; }
        public bool CanDrawHighlight { get; set; }
        public bool CanDrawFreehand { get; set; }
        public bool CanDrawRectangle { get; set; }
        public bool CanDrawText { get; set; }
        public bool CanUseAnnotations { get; set; }
        public bool CanChangeFreeHandColor { get; set; }
        /// <summary>
        /// Colours are stored as double and sizes as float or double; this class does not define
        /// how a colour is encoded.
        /// </summary>
        public double FreeHandColor { get; set; }
        public float FreeHandSize { get; set; }
        public bool CanChangeFontColor { get; set; }
        public string FontFamily { get; set; }
        public double FontColor { get; set; }
        public double FontSize { get; set; }
        public bool CanChangeRectangleColor { get; set; }
        public double RectangleColor { get; set; }
        public double RectangleBorderColor { get; set; }
        public double RectangleBorderThinkness { get; set; }
        public bool CanChangeHighlighterColor { get; set; }
        public double HighlighterColor { get; set; }
        public double HighlighterThinkness { get; set; }
        public double SmallAnnotationSize { get; set; }
        public double MediumAnnotationSize { get; set; }
        public double LargeAnnotationSize { get; set; }
        public ValuatorSettingModel Setting { get; set; }

    }
}
