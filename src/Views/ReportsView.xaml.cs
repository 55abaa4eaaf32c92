/*
 * Lets the current valuator pick an examination, subject, valuation date and report type, then
 * shows the chosen DevExpress report in the preview control. Loaded fills the examination list and
 * the two report types. Choosing an examination clears the report choice and reloads subjects,
 * while changing the subject or date only clears the report choice. Picking a report type reads
 * all three filters, fetches rows for Globals.CurrentValuator.Code, sorts them, builds the report
 * and assigns it as a cached document source. Each event handler shows errors through
 * Globals.ShowErrorMessage.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ePen.Services;
using DevExpress.XtraPrinting.Caching;
using ePen.Reports;
using System.Windows.Media.Effects;

namespace ePen.Views
{
    public partial class ReportsView : UserControl
    {
  
        private readonly IExaminationService _examinationService;
        private readonly IExaminationSubjectService _subjectService;
        private readonly IValuatorService _valuatorService;
        /// <summary>
        /// The services are stored as given, and only the subject service is checked for null
        /// before use.
        /// </summary>
        public ReportsView(IExaminationService examinationService, IExaminationSubjectService subjectService, IValuatorService valuatorService)
        {
            InitializeComponent();
            _examinationService = examinationService;
            _subjectService = subjectService;
            _valuatorService = valuatorService;
        }
        private async Task<System.Collections.Generic.IEnumerable<ePen.Models.ExaminationModel>> GetExaminationsAsync()
        {
            return await _examinationService.GetExaminationsAsync();
        }
        private async Task<System.Collections.Generic.IEnumerable<ePen.Models.vwExaminationSubjectModel>> GetExaminationSubjectsAsync(string examinationCode)
        {
            // With no subject service, the subjects list is bound to an empty list instead of
            // throwing.
            if (_subjectService == null) return new System.Collections.Generic.List<ePen.Models.vwExaminationSubjectModel>();
            var subjects = await _subjectService.GetExaminationSubjectsAsync(examinationCode);
            return subjects;
        }
        private async Task<System.Collections.Generic.IEnumerable<ePen.Models.vwBookletScoreSummaryModel>> GetBookletScoreSummariesAsync(string examinationCode, string subjectCode, string valuatorCode, DateTime valuationDate)
        {
            return await _valuatorService.GetBookletScoreSummaryAsync(examinationCode, subjectCode, valuatorCode, valuationDate);
        }
        /// <summary>
        /// Unlike the score summary, no valuation date is passed, so the count covers every date
        /// the service returns for that valuator.
        /// </summary>
        private async Task<System.Collections.Generic.IEnumerable<ePen.Models.vwValuatorDailyBookletsCountModel>> GetBookletsCountSummaryAsync(string examinationCode, string subjectCode, string valuatorCode)
        {
            return await _valuatorService.GetBookletsCountAsync(examinationCode, subjectCode, valuatorCode);
        }
        private async Task LoadExaminationsAsync()
        {
            dcmbExaminations.ItemsSource = await GetExaminationsAsync();
        }
        private async Task LoadSubjectsAsync(string examinationCode)
        {
            dcmbSubjects.ItemsSource = await GetExaminationSubjectsAsync(examinationCode);
        }

        /// <summary>
        /// These exact strings are matched in LoadReportAsync; renaming one here without changing
        /// it there makes that report show nothing.
        /// </summary>
        private void LoadReportTypes()
        {
            dcmbReports.Items.Clear();
            dcmbReports.Items.Add("Daily Valuation Summary Report");
            dcmbReports.Items.Add("Daily Booklet Summary Report");
        }

        private void ResetReportTypes()
        {
            // Clearing the report choice means a report is only rebuilt once the user picks a type
            // again after a filter changes; dbeiReports_EditValueChanged returns early on null.
            dbeiReports.EditValue = null;            
        }

        private async Task LoadReportAsync(string examinationCode, string subjectCode, DateTime valuationDate, string reportType)
        {
            // CachedReportSource keeps the generated pages in this in-memory storage, and a new
            // storage is made for each report load.
            var storage = new MemoryDocumentStorage();
            CachedReportSource cachedReport = null;

            // A type that matches neither string leaves cachedReport null, which is then assigned
            // to the preview.
            if (reportType=="Daily Booklet Summary Report")
            {
                var bookletScoreSummaries = await GetBookletScoreSummariesAsync(examinationCode, subjectCode, Globals.CurrentValuator.Code, valuationDate);
                // Rows are sorted by submission time and materialised before being handed to the
                // report.
                bookletScoreSummaries = bookletScoreSummaries.OrderBy(bss => bss.SubmittedOn).ToList();
                var report = new xrptBookletSummary(bookletScoreSummaries);
                cachedReport = new CachedReportSource(report, storage);
            }
            else if (reportType == "Daily Valuation Summary Report")
            {
                var dailyBookletsCount = await GetBookletsCountSummaryAsync(examinationCode, subjectCode, Globals.CurrentValuator.Code);
                // This OrderBy is deferred and runs when the report enumerates the rows.
                dailyBookletsCount = dailyBookletsCount.OrderBy(dbc => dbc.ValuationDate);
                var report = new xrptValuationSummary(dailyBookletsCount);
                cachedReport = new CachedReportSource(report, storage);
            }
            dpcReports.DocumentSource = cachedReport;
        }
        /// <summary>
        /// Exceptions must be caught inside an async void handler, because the caller cannot
        /// observe them.
        /// </summary>
        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                await LoadExaminationsAsync();
                // The list is cleared before the items are added, so a second Loaded event, for
                // example after the control is re-parented, still lists each report type once.
                LoadReportTypes();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(UserControl_Loaded));
            }
        }

        private async void dbeiExaminations_EditValueChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                ResetReportTypes();
                // If the examination is cleared, EditValue is null and ToString throws; the catch
                // shows the message.
                await LoadSubjectsAsync(dbeiExaminations.EditValue.ToString());
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(dbeiExaminations_EditValueChanged));
            }
        }
        private void dbeiSubjects_EditValueChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                ResetReportTypes();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(dbeiSubjects_EditValueChanged));
            }
        }

        private void dbeiValuationDate_EditValueChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                ResetReportTypes();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(dbeiValuationDate_EditValueChanged));
            }
        }

        private async void dbeiReports_EditValueChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dbeiReports.EditValue == null) return;
                // All three filters must be set: a null subject throws on ToString, and a null or
                // non-DateTime date fails the cast, and either error is shown by the catch below.
                await LoadReportAsync(dbeiExaminations.EditValue.ToString(), dbeiSubjects.EditValue.ToString(), (DateTime)dbeiValuationDate.EditValue, dbeiReports.EditValue.ToString());
  
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, nameof(dbeiReports_EditValueChanged));
            }
        }
    }
}
