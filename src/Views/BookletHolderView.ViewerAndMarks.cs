/*
 * Drives the booklet viewer gdvwBooklet for marking: zoom, fit, rotation, mouse modes and the
 * magnifier, with settings taken from the form's editors. It also records a mark change, checks
 * whether the booklet may be submitted, and shows a score summary popup. Every mouse-mode setter
 * first calls ResetAnnotationSelection, which hides the magnifier and annotation groups and
 * cancels any half-drawn annotation before the new mode applies. Saving a mark first saves a page
 * navigation record, then a page score linked to that record's id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevExpress.Xpf.Grid;
using DevExpress.XtraReports.UI;
using GdPicture14;
using Autofac;
using System.Timers;
using ePen.Helpers;
using ePen.Models;

namespace ePen.Views
{
    public partial class BookletHolderView : UserControl
    {
        #region PRIVATE METHODS

        private void LoadAnnotationThinkness()
        {
            // One list instance is the ItemsSource for all three thickness combos. Its thicknesses
            // run from 0.125 to 0.200 in steps of 0.025. With ValueMember "Value", each combo's
            // selected value is the float thickness, not the "01".."04" text.
            var annotationThinkness = new List<LineThinknessItem>()
            {
                new LineThinknessItem() { Text="01", Value=0.125f, Image= new Uri("pack://application:,,,/resources/line_01.png")},
                new LineThinknessItem() { Text="02", Value=0.150f, Image= new Uri("pack://application:,,,/resources/line_02.png")},
                new LineThinknessItem() { Text="03", Value=0.175f, Image= new Uri("pack://application:,,,/resources/line_03.png")},
                new LineThinknessItem() { Text="04", Value=0.200f, Image= new Uri("pack://application:,,,/resources/line_04.png")},
            };

            dcmbFreehandThinkness.ValueMember = "Value";
            dcmbFreehandThinkness.ItemsSource = annotationThinkness;

            dcmbHighlightThinkness.ValueMember = "Value";
            dcmbHighlightThinkness.ItemsSource = annotationThinkness;

            dcmbRectangleBorderThinkness.ValueMember = "Value";
            dcmbRectangleBorderThinkness.ItemsSource = annotationThinkness;

        }

        private void FitBest()
        {
            gdvwBooklet.ZoomMode = ViewerZoomMode.ZoomModeFitToViewer;
        }
        private void FitHeight()
        {
            gdvwBooklet.ZoomMode = ViewerZoomMode.ZoomModeHeightViewer;
        }
        private void FitWidth()
        {
            gdvwBooklet.ZoomMode = ViewerZoomMode.ZoomModeWidthViewer;
        }
        private void ZoomIn()
        {
            gdvwBooklet.ZoomIN();
        }
        private void ZoomOut()
        {
            gdvwBooklet.ZoomOUT();
        }
        private void ZoomOriginal()
        {
            gdvwBooklet.ZoomMode = ViewerZoomMode.ZoomMode100;
        }
        private void ZoomSelect()
        {
            gdvwBooklet.ZoomRect();
        }
        private void Rotate90()
        {
            gdvwBooklet.RotatePage(GdPictureRotateFlipType.GdPictureRotate270FlipNone);
        }
        private void Rotate180()
        {
            gdvwBooklet.RotatePage(GdPictureRotateFlipType.GdPictureRotate180FlipNone);
        }
        private void Rotate270()
        {
            gdvwBooklet.RotatePage(GdPictureRotateFlipType.GdPictureRotate90FlipNone);
        }

        private void ResetMagnifierProperties()
        {
            // Only width and height return to 100; the magnifier zoom editor keeps its current
            // value.
            dbeiMagWidth.EditValue = 100;
            dbeiMagHeight.EditValue = 100;
        }
        private void HideMagnifierProperties()
        {
            drpgMagnifier.IsVisible = false;
        }

        private void ResetAnnotationSelection()
        {
            HideMagnifierProperties();
            gdvwBooklet.CancelLastAnnotInteractiveAdd();
            HideAnnotationGroups();
        }
        private void SetMouseModeAreaSelection()
        {
            // Only this mode turns annotation selection on; the other mode setters leave that flag
            // as it already is.
            SetAnnotationsSelectable(true);
            ResetAnnotationSelection();
            gdvwBooklet.MouseMode = ViewerMouseMode.MouseModeAreaSelection;
        }
        private void SetMouseModePan()
        {
            ResetAnnotationSelection();
            gdvwBooklet.MouseMode = ViewerMouseMode.MouseModePan;
        }
        private void SetMouseModeZoomAreaSelection()
        {
            ResetAnnotationSelection();
            gdvwBooklet.MouseMode = ViewerMouseMode.MouseModeAreaZooming;
        }
        private void SetMouseModeMagnifier()
        {
            ResetAnnotationSelection();
            gdvwBooklet.MouseMode = ViewerMouseMode.MouseModeMagnifier;

            // The magnifier reads the editors only when this mode is entered, so later edits take
            // effect on the next switch. The zoom editor holds a percentage: 250 becomes a factor
            // of 2.5.
            gdvwBooklet.MagnifierHeight = Convert.ToDouble(dbeiMagHeight.EditValue);
            gdvwBooklet.MagnifierWidth = Convert.ToDouble(dbeiMagWidth.EditValue);
            gdvwBooklet.MagnifierZoom = (Convert.ToDouble(dbeiMagZoom.EditValue)) / 100;
             drpgMagnifier.IsVisible = true;
        }

        private async Task<long> SaveMarksAsync(string bookletCode, string subjectCode, string valuationTypeCode, int questionId, bool isAttempted, double oldValue, double newValue)
        {
            // Every mark save creates a fresh navigation record for the current page, with its
            // start and end times both set to now.
            CurrentPageNavigation = GetPageNavigationDetails(gdvwBooklet.CurrentPage, false, DateTime.Now, DateTime.Now);
            CurrentPageNavigation.PageNavigationId = await SavePageNavigationDetailsAsync(CurrentPageNavigation);

            // A zero id means the navigation record was not stored. In that case no page score is
            // written and the caller gets 0.
            if (CurrentPageNavigation.PageNavigationId == 0) return 0;

            AllotedBookletPageScoreModel pageScore = new AllotedBookletPageScoreModel
            {
                PageNavigationId = CurrentPageNavigation.PageNavigationId,
                QuestionPaperQuestionId = questionId,
                IsAttempted = isAttempted,
                PreviousScore = oldValue,
                MarksScored = newValue,
                UpdatedOn = DateTime.Now
            };
            pageScore.PageScoreId = await SavePageScoreAsync(pageScore);
            // The collection is created on first use. The score is added locally whatever id
            // SavePageScoreAsync returned.
            if (CurrentPageNavigation.PageScores == null)
            {
                CurrentPageNavigation.PageScores = new System.Collections.ObjectModel.Collection<AllotedBookletPageScoreModel>();
            }
            CurrentPageNavigation.PageScores.Add(pageScore);
            return pageScore.PageScoreId;
        }

        private void CheckAndEnableSubmitButtons()
        {
            // The submit group is disabled before any check, so the early return for a missing
            // valuator leaves it disabled.
            drpgSubmit.IsEnabled = false;
            bool isValuationCompletable = false;

            if (Globals.CurrentValuator == null) return;

            if (Globals.CurrentValuator.CurrentSetting.ValuationSettings.ShouldVisitAllPages)
            {
                // Counts distinct visited page indexes above zero. The check passes if every page
                // was visited. It also passes if exactly one page is missing and the current page
                // has no navigation record yet, as when the valuator is on that last page. For
                // example, with 10 pages, 9 distinct visited pages and no record for the current
                // page, the check passes.
                if (

                    (_CurrentBooklet.PageNavigations
                        .Where(pgn => pgn.PageIndex > 0)
                        .Select(pgn => pgn.PageIndex)
                        .ToList()
                        .Distinct()
                        .Count() == gdvwBooklet.PageCount)

                    
                    ||

                    ((_CurrentBooklet.PageNavigations
                        .Where(pgn => pgn.PageIndex > 0)
                        .Select(pgn => pgn.PageIndex)
                        .ToList()
                        .Distinct()
                        .Count() == (gdvwBooklet.PageCount - 1))

                        &&

                        (_CurrentBooklet.PageNavigations
                        .Where(pgn => pgn.PageIndex == gdvwBooklet.CurrentPage)
                        .Count() == 0))

                    ) //Next Page of the final Page is always be ZERO

                {
                    // TotalSeconds here is just _TimeSpentInSecondsForBooklet. The comparison is
                    // strict, so spending exactly the minimum does not qualify.
                    if (new TimeSpan(0,0, _TimeSpentInSecondsForBooklet).TotalSeconds
                        > Minimum_Time_To_Spend_Per_Booklet)
                        isValuationCompletable = true;
                }
            }
            else
            {
                // Without the visit-all-pages setting, submission is allowed with no page or time
                // check.
                isValuationCompletable = true;
            }
            drpgSubmit.IsEnabled = isValuationCompletable;
        }
        

        private bool ShowValuatedBookletSummaryView(ref string comments)
        {
            var ioc = Bootstrapper.Container;
            
            ValuatedBookletScoreSummaryView valuatedBookletScoreSummaryView = ioc.Resolve<ValuatedBookletScoreSummaryView>();

            valuatedBookletScoreSummaryView.lblBookletNo.Content = _CurrentBooklet.BookletCode;
            // Refreshing first makes the total summary include the latest grid edits before it is
            // read. The "##0.00" format always shows two decimals, so 7.5 appears as "7.50".
            dgdcScoringMarks.RefreshData();
            valuatedBookletScoreSummaryView.lblScoreAwarded.Content = ((double)dgdcScoringMarks.GetTotalSummaryValue(dgsiAwardedMarksTotal)).ToString("##0.00");
            
            Globals.LoadPopupWindow(valuatedBookletScoreSummaryView, Window.GetWindow(this), "Valuated Booklet Summary", 300, 650);
            // Comments are read once LoadPopupWindow returns. A null editor value becomes an empty
            // string.
            comments = valuatedBookletScoreSummaryView.dtxtComments.EditValue == null? string.Empty: valuatedBookletScoreSummaryView.dtxtComments.EditValue.ToString();
            // True means the valuator cancelled the summary; the comments are still written to the
            // ref argument either way.
            return valuatedBookletScoreSummaryView.IsCancelled;
        }
        #endregion PRIVATE METHODS
    }
}
