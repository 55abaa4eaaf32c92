/*
 * Shows one booklet at a time for re-totalling: the PDF of the next waiting booklet, the question
 * scores from its earlier valuation with their sum, and a remarks box. A booklet loads when the
 * control loads and again after each Valid or Invalid click, which first records that status and
 * the remarks. Every failure, including having no booklet to show, is thrown as an exception that
 * the event handlers turn into an error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ePen.Models;
using ePen.Services;

namespace ePen.Views
{
    /// <summary>
    /// Interaction logic for RetotallingView.xaml
    /// </summary>
    public partial class RetotallingView : UserControl
    {
        private readonly IValuatorService _valuatorService;
        private readonly IBookletService _bookletService;
        private readonly IAllotedBookletService _allotedBookletService;

        /// <summary>
        /// The booklet on screen, or null when none was found. The status update refuses to run
        /// while this is null.
        /// </summary>
        private RetotallingBookletStatusModel _CurrentBooklet;

        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the RetotallingView class.
        /// </summary>
        public RetotallingView(IValuatorService valuatorService, IBookletService bookletService, IAllotedBookletService allotedBookletService)
        {
            try
            {
                InitializeComponent();
                _valuatorService = valuatorService;
                _bookletService = bookletService;
                _allotedBookletService = allotedBookletService;
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, ".ctor");
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Loads the next booklet waiting for re-totalling under the current setting: its PDF and
        /// the question scores of its valuation, with their total.
        /// </summary>
        private async Task<string> LoadBookletAsync()
        {
            ValuatorSettingModel setting = Globals.CurrentValuator.CurrentSetting;
            _CurrentBooklet = await _valuatorService.GetBookletForRetotallingAsync(Globals.CurrentValuator.Code, setting.SubjectCode, setting.ExaminationCode, setting.ValuationTypeCode);
            // With nothing waiting, the screen is emptied before throwing, so no earlier booklet
            // stays visible. The exception reaches the calling handler, which shows its message.
            if (_CurrentBooklet == null)
            {
                lblBookletID.Content = string.Empty;
                lblTotalMarks.Content = string.Empty;
                dgdcQuestionScores.ItemsSource = null;
                gdvwBooklet.CloseDocument();
                throw new Exception("No booklet is waiting for re-totalling.");
            }

            string filePath = await _bookletService.GetRetotallingBookletPDFAsync(setting.ExaminationCode, _CurrentBooklet.SubjectCode, _CurrentBooklet.ValuationTypeCode, _CurrentBooklet.BookletCode);
            gdvwBooklet.DisplayFromFile(filePath);

            // The scores are the ones given at the booklet's valuation, under that valuation's type
            // and valuator.
            AllotedBookletModel valuation = _CurrentBooklet.RetotallingBooklet.AllotedBooklet;
            // The scores are fetched under the valuator of that valuation, not the one signed in
            // now, so they are the scores the original marker gave.
            var questionScores = await _allotedBookletService.GetBookletsQuestionScore(valuation.BookletCode, valuation.SubjectCode, valuation.ValuationTypeCode, valuation.ValuatorCode);
            // A null result becomes an empty list, so the grid shows no rows and the total reads
            // 0.00 instead of failing.
            List<QuestionPaperQuestionScoreModel> scores = questionScores == null ? new List<QuestionPaperQuestionScoreModel>() : questionScores.ToList();

            lblBookletID.Content = _CurrentBooklet.BookletCode;
            dgdcQuestionScores.ItemsSource = scores;
            // The format ##0.00 always shows two decimals and at least one integer digit: 7.5
            // gives 7.50, and 0 gives 0.00.
            lblTotalMarks.Content = scores.Sum(qs => qs.MarksScored).ToString("##0.00");
            // Cleared so that remarks typed for one booklet never carry over to the next.
            dtxtRemarks.Text = string.Empty;
            return _CurrentBooklet.BookletCode;
        }

        /// <summary>
        /// Records the status and remarks of the booklet on screen, then loads the next one.
        /// </summary>
        private async Task<int> UpdateStatusAsync(RetotallingStatuses status)
        {
            if (_CurrentBooklet == null)
                throw new Exception("No booklet is loaded.");

            // The remarks box is read here, before the next load clears it.
            int affectedRecordsCount = await _bookletService.UpdateRetotallingStatusAsync(_CurrentBooklet.BookletCode, _CurrentBooklet.SubjectCode, _CurrentBooklet.ValuationTypeCode, Globals.CurrentValuator.Code, status, dtxtRemarks.Text);
            // The next booklet loads right after the update. When none is left, the status is
            // already saved but the handler still shows the no-booklet message, and the count
            // below is never returned.
            await LoadBookletAsync();
            return affectedRecordsCount;
        }

        #endregion

        #region EVENT HANDLERS

        /// <summary>
        /// Async void handlers must catch their own exceptions, because none reach a caller. Each
        /// handler shows the error message with its own name as the source.
        /// </summary>
        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                await LoadBookletAsync();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(UserControl_Loaded));
            }
        }

        private async void sbtnValid_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await UpdateStatusAsync(RetotallingStatuses.Valid);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(sbtnValid_Click));
            }
        }

        private async void sbtnInvalid_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await UpdateStatusAsync(RetotallingStatuses.Invalid);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(sbtnInvalid_Click));
            }
        }

        #endregion
    }
}
