/*
 * Holds the state behind a WPF control used to value an allotted booklet: timers, annotation and
 * drawing settings, resource image paths and the injected services. The constructor stores the
 * services. The async helpers pass calls through to those services, so the control itself stays
 * thin. The current booklet held in _CurrentBooklet decides whether the booklet can still be
 * edited. Page navigation records are created on their first save and updated after that. Saving a
 * valuation setting reports errors itself instead of passing them on to the caller.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using GdPicture14.WPF;
using System.Windows.Threading;
using GdPicture14;
using System.Windows.Media.Effects;
using System.Net.Http;
using Newtonsoft.Json;
using ePen.Models;
using ePen.Services;
using Newtonsoft.Json.Linq;
using System.Reflection;

namespace ePen.Views
{
    /// <summary>
    /// Interaction logic for BookletHolderView.xaml
    /// </summary>
    public partial class BookletHolderView : UserControl
    {
        private int Minimum_Time_To_Spend_Per_Booklet;
        private int _AutoScrollSpeed = 30;
        private bool IsAnnotationLoaded = false;
        private GdPicturePDF gdPDF;
        private float MaskPageHeight = 0;
        private float MaskPageWidth = 0;
        private bool _CanDrawMarks = false;

        // keeps track of the currently opened question no from the question paper
        private int _CurrentQuestionNo = 0;
        private DateTime _CurrentBookletLoadedOn;
        private int _TimeSpentInSecondsForBooklet = 0; //Time spent on the selected booklet in seconds
        private DateTime _CurrentPageLoadedOn;
        private int _PreviousPageNo;

        private float _CurrentHighlightThinkness = 0.2f;
        private System.Windows.Media.Color _CurrentHighlightColor = Colors.Green;
        private System.Windows.Media.Color _CurrentSNFontColor = Colors.Green;
        private string _CurrentSNFontFamily = string.Empty;
        private float _CurrentSNFontSize = 12;
        private float _CurrentFreehandLineWidth = 0.2f;
        private System.Windows.Media.Color _CurrentFreehandStrokingColor = Colors.Red;
        private System.Windows.Media.Color _CurrentRectangleFillColor = Colors.Black;
        private System.Windows.Media.Color _CurrentRectangleBorderColor = Colors.Transparent;
        private float _CurrentRectangleBorderWidth = 0.2f;

        /// <summary>
        /// Each path is resolved against the entry assembly's folder rather than the working
        /// directory, so the images are looked up beside the executable. Field initialisers run
        /// before the constructor body, so an exception here is not caught by the constructor's try
        /// block.
        /// </summary>
        private string _TickPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "resources\\tick.png");
        private string _CrossPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "resources\\incorrect.png");
        private string _maskPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "resources\\mask.jpg");
        private string _BookletFolderPath { get; set; }

        private AllotedBookletModel _CurrentBooklet { get; set; }

        /// <summary>
        /// None is the default annotation mode until another is chosen.
        /// </summary>
        private Annotations _CurrentAnnotation = Annotations.None;
        private float _DownloadProgressValue = 0;

        /// <summary>
        /// The first read creates the timer and every later read returns that same instance.
        /// Anything set up through this property therefore acts on one timer.
        /// </summary>
        private DispatcherTimer TimeConsumeUpdater
        {
            get
            {
                if (_dtmrTimeConsumed == null)
                    _dtmrTimeConsumed = new DispatcherTimer();
                return _dtmrTimeConsumed;
            }
        }

        /// <summary>
        /// Created lazily in the same way as TimeConsumeUpdater, so every use of Scroller shares
        /// one DispatcherTimer.
        /// </summary>
        private DispatcherTimer Scroller
        {
            get
            {
                if (_dtmrScroller == null)
                    _dtmrScroller = new DispatcherTimer();
                return _dtmrScroller;
            }
        }
        private DispatcherTimer _dtmrTimeConsumed, _dtmrScroller;

        private readonly IValuatorService _valuatorService;
        private readonly IPageNavigationService _navigationService;
        private readonly IPageScoreService _scoreService;
        private readonly IAnnotationService _annotationService;
        private readonly IValuatorValuationSettingService _valuationSettingService;
        private readonly IAllotedBookletService _allotedBookletService;
        private readonly IBookletService _bookletService;

        private double _TotalMarks = 0;

        /// <summary>
        /// If InitializeComponent throws, the message is shown and the service assignments after it
        /// are skipped. The control is still constructed, but those readonly service fields stay
        /// null.
        /// </summary>
        public BookletHolderView(IValuatorService valuatorService, IPageNavigationService navigationService, IPageScoreService scoreService, IAnnotationService annotationService, IValuatorValuationSettingService valuationSettingService, IAllotedBookletService allotedBookletService, IBookletService bookletService)
        {
            try
            {
                InitializeComponent();
                _valuatorService = valuatorService;
                _navigationService = navigationService;
                _scoreService = scoreService;
                _annotationService = annotationService;
                _valuationSettingService = valuationSettingService;
                _allotedBookletService = allotedBookletService;
                _bookletService = bookletService;
            }
            catch (Exception e)
            {
                Globals.ShowErrorMessage(e.Message, ".ctor");
            }
        }

        private double AutoScrollSpeed { get => Convert.ToDouble(dbeiScrollSpeed.EditValue); }
        private bool CurrentBookletEditable
        {
            get
            {
                // Only the Rejected and Submitted statuses lock the booklet; every other status
                // counts as editable. _CurrentBooklet must be set before this is read, or the
                // status check throws NullReferenceException.
                if (_CurrentBooklet.Status == AllotedBookletStatuses.Rejected || _CurrentBooklet.Status == AllotedBookletStatuses.Submitted)
                {
                    return false;
                }
                else
                    return true;
            }
        }
        private AllotedBookletPageNavigationModel CurrentPageNavigation { get; set; }

        /// <summary>
        /// returns the valuated booklet summary of the current valuator
        /// </summary>
        private async Task<vwValuatorValuatedBookletSummaryModel> GetValuatorValuatedBookletSummary()
        {
            // Reads Globals.CurrentValuator.Code, so a current valuator has to be set before this
            // is called.
            var summary = await _valuatorService.GetValuatorValuatedBookletSummaryAsync(Globals.CurrentValuator.Code);
            return summary;
        }

        /// <summary>
        /// returns the booklet for current valuator and current valuation criteria
        /// </summary>
        /// <param name="valuatorCode"></param>
        /// <param name="examinationCode"></param>
        /// <param name="subjectCode"></param>
        /// <param name="valuationTypeCode"></param>
        private async Task<AllotedBookletModel> GetBookletAsync(string valuatorCode, string examinationCode, string subjectCode, string valuationTypeCode)
        {
            // Returns whatever the valuator service yields, with no null check, so callers have to
            // handle the case where no booklet is available.
            var booklet = await _valuatorService.GetBookletForValuationAsync(valuatorCode, examinationCode, subjectCode, valuationTypeCode);
            return booklet;
        }

        private async Task<int> SavePageNavigationDetailsAsync(AllotedBookletPageNavigationModel navigationDetails)
        {
            // An id of 0 marks a record that has not been stored yet. The new id from the add call
            // is written back into the model, so the next save of the same object goes to the
            // update branch. For example, a first save with id 0 gets back 57 and returns 57, and
            // a later save with id 57 calls UpdatePageNavigationAsync. The two branches return
            // different things: the new id when adding, the update result when updating.
            if (navigationDetails.PageNavigationId == 0)
            {
                navigationDetails.PageNavigationId = await _navigationService.AddPageNavigationAsync(navigationDetails);
                return (int)navigationDetails.PageNavigationId;
            }
            else
            {
                var retVal = await _navigationService.UpdatePageNavigationAsync(navigationDetails);
                return retVal;
            }
        }

        private async Task<int> SaveValuatorValuationSetting(ValuatorValuationSettingModel setting)
        {
            try
            {
                var retVal = await _valuationSettingService.SaveAsync(setting);
                return retVal;
            }
            catch (Exception ex)
            {
                // The error is shown to the user here, and -1 tells the caller that the save
                // failed. Any other value is passed through unchanged from SaveAsync.
                Globals.ShowErrorMessage(ex.Message, "SaveValuatorValuationSetting");
                return -1;
            }
        }

        private GdPicture14.AnnotationEditor annotationEditor;
        private bool isMarksValid;

        private string GetCurrentIPAddress()
        {
            return string.Empty;
        }
    }
}
