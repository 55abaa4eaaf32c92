/*
 * Drives the valuation of one allotted booklet on a GdPicture viewer. It checks the daily limit,
 * fetches the next booklet and its PDF path, and fills the scoring template. It loads and saves
 * per-page annotations as XMP text through the annotation service, colours page thumbnails and
 * totals time from page-navigation records, and arms interactive drawing tools from the valuator's
 * settings. `LoadBookletAsync` sets `_CurrentBooklet`, and the save, thumbnail and navigation
 * methods read it afterwards. The annotation loops move the viewer's `AnnotationManager` between
 * pages and then reselect the viewer's current page, while `_CurrentAnnotation` remembers the
 * active tool so `SetAnnotations` can re-arm it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using GdPicture14;
using GdPicture14.Annotations;
using Autofac;
using ePen.Helpers;
using ePen.Models;
using ePen.Models.Enums;
using ePen.Services;

namespace ePen.Views
{
    /// <summary>
    /// Interaction logic for BookletHolderView.xaml
    /// </summary>
    public partial class BookletHolderView : UserControl
    {
        /// <summary>
        /// Shared lookup for load and save: it may yield null, which `LoadAnnotationsAsync` treats
        /// as nothing to load and `SaveAnnotationsAsync` treats as an empty list.
        /// </summary>
        private async Task<IEnumerable<AllotedBookletAnnotationModel>> GetAnnotationsAsync(string bookletCode, string subjectCode, string valuationTypeCode)
        {
            return await _annotationService.GetAnnotationsByBookletAsync(bookletCode, subjectCode, valuationTypeCode);
        }

        /// <summary>
        /// Loads the booklet's saved annotations into the viewer, each page from its own XMP, and
        /// returns how many pages were loaded. A page index the viewer rejects is skipped.
        /// </summary>
        private async Task<int> LoadAnnotationsAsync(string bookletCode, string subjectCode, string valuationTypeCode)
        {
            var annotations = await GetAnnotationsAsync(bookletCode, subjectCode, valuationTypeCode);
            // Returning here also leaves `IsAnnotationLoaded` unchanged, because the flag is only
            // set after the loop.
            if (annotations == null) return 0;

            int loadedCount = 0;
            // The manager works on one selected page at a time, so each record's `PageIndex` must
            // be selected before its XMP is loaded into it.
            AnnotationManager annotationManager = gdvwBooklet.GetAnnotationManager();
            foreach (AllotedBookletAnnotationModel pageAnnotation in annotations)
            {
                if (annotationManager.SelectPage(pageAnnotation.PageIndex) != GdPictureStatus.OK)
                    continue;
                // `AnnotationCode` holds the XMP as UTF-8 text, the form `SaveAnnotationsAsync`
                // writes, so it is turned back into bytes here; a null `AnnotationCode` makes
                // `GetBytes` throw `ArgumentNullException`.
                using (MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(pageAnnotation.AnnotationCode)))
                {
                    // Only successful loads count: three records where one page index is rejected
                    // and one XMP fails give a result of 1.
                    if (annotationManager.LoadAnnotationsFromXMP(stream) == GdPictureStatus.OK)
                        loadedCount++;
                }
            }
            // The loop leaves the manager on the last page it selected; reselecting the displayed
            // page keeps later annotation calls on the page the user sees.
            annotationManager.SelectPage(gdvwBooklet.CurrentPage);
            // Set even when no page loaded, as long as the service returned a list.
            IsAnnotationLoaded = true;
            return loadedCount;
        }

        /// <summary>
        /// Saves each annotated page of the viewer as XMP and returns how many pages were saved. A
        /// page whose annotations have all been removed has its saved record deleted.
        /// </summary>
        private async Task<int> SaveAnnotationsAsync()
        {
            // Existing records are fetched so each page can reuse its stored `AnnotationId` or
            // have its record deleted; a null result becomes an empty list, so every page is then
            // saved with id 0.
            var savedAnnotations = (await GetAnnotationsAsync(_CurrentBooklet.BookletCode, _CurrentBooklet.SubjectCode, _CurrentBooklet.ValuationTypeCode))?.ToList() ?? new List<AllotedBookletAnnotationModel>();
            int savedCount = 0;
            AnnotationManager annotationManager = gdvwBooklet.GetAnnotationManager();
            // Viewer pages are 1-based, and the same index is stored as `PageIndex`, which
            // `LoadAnnotationsAsync` later selects.
            for (int pageIndex = 1; pageIndex <= gdvwBooklet.PageCount; pageIndex++)
            {
                annotationManager.SelectPage(pageIndex);
                // If the service returns more than one record for a page, only the first is reused
                // or deleted.
                AllotedBookletAnnotationModel savedAnnotation = savedAnnotations.FirstOrDefault(sa => sa.PageIndex == pageIndex);
                // A page with no annotations writes nothing and is not counted; its stored record,
                // if any, is deleted. Example: five pages, annotations on pages 2 and 4, a stored
                // record for page 3: page 3's record is deleted, pages 2 and 4 are saved, and the
                // result is 2.
                if (annotationManager.GetAnnotationCount() == 0)
                {
                    if (savedAnnotation != null)
                        await _annotationService.DeleteAnnotationAsync(savedAnnotation);
                    continue;
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    annotationManager.SaveAnnotationsToXMP(stream);
                    // Passes the stored record's id, or 0 where the page had none, with the page's
                    // whole XMP as UTF-8 text.
                    await _annotationService.SaveAnnotationAsync(new AllotedBookletAnnotationModel
                    {
                        AnnotationId = savedAnnotation == null ? 0 : savedAnnotation.AnnotationId,
                        BookletCode = _CurrentBooklet.BookletCode,
                        SubjectCode = _CurrentBooklet.SubjectCode,
                        ValuationTypeCode = _CurrentBooklet.ValuationTypeCode,
                        PageIndex = pageIndex,
                        AnnotationCode = System.Text.Encoding.UTF8.GetString(stream.ToArray())
                    });
                }
                savedCount++;
            }
            // Restores the manager to the displayed page after the loop left it on the last page.
            annotationManager.SelectPage(gdvwBooklet.CurrentPage);
            return savedCount;
        }

        private async Task<long> SavePageScoreAsync(AllotedBookletPageScoreModel pageScore)
        {
            return await _scoreService.SavePageScoreAsync(pageScore);
        }

        private async Task<int> SaveBookletStatusAsync(AllotedBookletModel allotedBooklet, string comments, string bookletPath, BookletSubmissionTypes submissionType)
        {
            return await _allotedBookletService.SubmitAsync(allotedBooklet, comments, bookletPath, submissionType);
        }

        /// <summary>
        /// `Path.Combine` returns `bookletFileName` unchanged when it is already a rooted path,
        /// ignoring `_BookletFolderPath`.
        /// </summary>
        private void UploadBooklet(string bookletFileName)
        {
            bookletFileName = Path.Combine(_BookletFolderPath, bookletFileName);

            FileInfo fileToUpload = new FileInfo(bookletFileName);
        }

        /// <summary>
        /// Returns the service task directly, so any exception surfaces when the caller awaits it.
        /// </summary>
        private Task<int> UpdateValuatorStatusAsync(string valuatorCode, ValuatorStatuses status)
        {
            return _valuatorService.UpdateValuatorStatusAsync(valuatorCode, status);
        }

        private async Task<string> LoadBookletAndScoringTemplateAsync()
        {
            // The booklet control stays disabled until `LoadBookletAsync` passes its
            // subject-status check and re-enables it; any exception before that leaves it
            // disabled.
            drbcBooklet.IsEnabled = false;
            vwValuatorValuatedBookletSummaryModel valuatedBookletSummary = await GetValuatorValuatedBookletSummary();
            // The limit is reached at equality: with a maximum of 20 and 20 booklets valuated
            // today, the thumbnails are cleared, the document closed and an exception thrown
            // before any booklet is fetched.
            if (valuatedBookletSummary.TotalBookletValuatedToday >=
                Globals.CurrentValuator.CurrentSetting.ValuationSettings.MaxBookletsPerDay)
            {
                gdtnBookletPages.ClearAllItems();
                gdvwBooklet.CloseDocument();
                throw new Exception("Your booklet allocation for valuation, has reached max limit.");
            }

            string bookletCode =
                await LoadBookletAsync(Globals.CurrentValuator.Code, Globals.CurrentValuator.CurrentSetting.SubjectCode, Globals.CurrentValuator.CurrentSetting.ValuationTypeCode, Globals.CurrentValuator.CurrentSetting.ExaminationCode);

            bool isLoaded = await LoadBookletImageFileAsync(_CurrentBooklet.ValuationBooklet.Booklet.FilePath);

            // `_CanDrawMarks` is false only while `LoadScoringTemplate` runs; if that call throws,
            // the flag stays false and editing of the marks grid is not switched on.
            _CanDrawMarks = false;
            LoadScoringTemplate(_CurrentBooklet.ScoreSummary.QPSectionScores.ToList());
            _CanDrawMarks = true;
            dgdcScoringMarks.View.AllowEditing = true;
            return bookletCode;
        }

        private async Task<String> LoadBookletAsync(String valuatorCode, String subjectCode, String valuationTypeCode, String examinationCode)
        {
            // `GetBookletAsync` takes the examination code second, unlike this method's own
            // parameter order.
            AllotedBookletModel booklet = await GetBookletAsync(valuatorCode, examinationCode, subjectCode, valuationTypeCode);

            // The PDF path is fetched before the status check, so it is requested even for a
            // subject whose valuation has not started.
            booklet.ValuationBooklet.Booklet.FilePath =
                await _bookletService.GetBookletPDFAsync(examinationCode, subjectCode, booklet.BookletCode);

            // Throwing here happens before `_CurrentBooklet` is assigned, so any previous booklet
            // stays current and the control stays disabled.
            if (booklet.ValuationBooklet.Booklet.ExamSubject.Status != SubjectValuationStatuses.Started)
            {
                throw new Exception("Valuation is not yet started..., Kindly login once the valuation started");
            }

            _CurrentBooklet = booklet;
            drbcBooklet.IsEnabled = true;

            this.Minimum_Time_To_Spend_Per_Booklet =
                this._CurrentBooklet.ValuationBooklet.Booklet.ExamSubject.MinimumSubmissionTime;

            // Navigation records are narrowed to this booklet's code, so the time totals and
            // visited pages in `RefreshThumbBackgroundColor` only cover this booklet.
            _CurrentBooklet.PageNavigations = _CurrentBooklet.PageNavigations.Where(pn => pn.BookletCode == _CurrentBooklet.BookletCode).ToList();

            return booklet.BookletCode;
        }

        /// <summary>
        /// Copies the valuator's settings into tool visibility and into the current colour, size
        /// and font fields that the `Add*` tool methods pass to the viewer.
        /// </summary>
        private void LoadValuatorValuationSettings()
        {
            dbciDrawCross.IsVisible = Globals.CurrentValuator.CurrentSetting.ValuationSettings.CanDrawCross;
            dbciDrawTick.IsVisible = Globals.CurrentValuator.CurrentSetting.ValuationSettings.CanDrawTick;
            dbciDrawHighlight.IsVisible = Globals.CurrentValuator.CurrentSetting.ValuationSettings.CanDrawHighlight;
            dbciDrawFreehand.IsVisible = Globals.CurrentValuator.CurrentSetting.ValuationSettings.CanDrawFreehand;
            dbciDrawRectangle.IsVisible = Globals.CurrentValuator.CurrentSetting.ValuationSettings.CanDrawRectangle;
            dbciDrawText.IsVisible = Globals.CurrentValuator.CurrentSetting.ValuationSettings.CanDrawText;
            // The draw group shows if any single tool is allowed, or if `CanUseAnnotations` is set
            // even with every tool hidden.
            drpgDraw.IsVisible =
                (dbciDrawCross.IsVisible || dbciDrawTick.IsVisible || dbciDrawHighlight.IsVisible ||
                 dbciDrawFreehand.IsVisible || dbciDrawRectangle.IsVisible || dbciDrawText.IsVisible) ||
                Globals.CurrentValuator.CurrentSetting.ValuationSettings.CanUseAnnotations;

            //Highlight
            _CurrentHighlightColor = Globals.IntToColor((int)Globals.CurrentValuator.CurrentSetting.ValuationSettings.HighlighterColor);
            _CurrentHighlightThinkness = (float)Globals.CurrentValuator.CurrentSetting.ValuationSettings.HighlighterThinkness;
            dsbiHighlighterColor.EditValue = _CurrentHighlightColor;
            dsbiHighlighterThinkness.EditValue = _CurrentHighlightThinkness;

            //Text
            (this.dbeiDrawTextFontSize.EditSettings as ComboBoxEditSettings).ItemsSource = new List<int> { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 36, 48, 72 };
            // Text colour, family and size set here are the values `AddTextAnnotation` passes to
            // the viewer.
            _CurrentSNFontColor = Globals.IntToColor((int)Globals.CurrentValuator.CurrentSetting.ValuationSettings.FontColor);
            _CurrentSNFontFamily = Globals.CurrentValuator.CurrentSetting.ValuationSettings.FontFamily;
            _CurrentSNFontSize = (float)Globals.CurrentValuator.CurrentSetting.ValuationSettings.FontSize;
            dbeiDrawTextFont.EditValue = _CurrentSNFontFamily;
            dbeiDrawTextFontSize.EditValue = _CurrentSNFontSize;
            dbeiDrawTextFontColor.EditValue = _CurrentSNFontColor;

            //Freehand
            _CurrentFreehandStrokingColor = Globals.IntToColor((int)Globals.CurrentValuator.CurrentSetting.ValuationSettings.FreeHandColor);
            _CurrentFreehandLineWidth = Globals.CurrentValuator.CurrentSetting.ValuationSettings.FreeHandSize;
            dbeiFreehandColor.EditValue = _CurrentFreehandStrokingColor;
            dbeiFreehandThinkness.EditValue = _CurrentFreehandLineWidth;

            //Rectangle
            _CurrentRectangleBorderColor = Globals.IntToColor((int)Globals.CurrentValuator.CurrentSetting.ValuationSettings.RectangleBorderColor);
            _CurrentRectangleFillColor = Globals.IntToColor((int)Globals.CurrentValuator.CurrentSetting.ValuationSettings.RectangleColor);
            _CurrentRectangleBorderWidth = (float)Globals.CurrentValuator.CurrentSetting.ValuationSettings.RectangleBorderThinkness;
            dbeiRectangleFillColor.EditValue = _CurrentRectangleFillColor;
            dbeiRectangleBorderColor.EditValue = _CurrentRectangleBorderColor;
            dbeiRectangleBorderThinkness.EditValue = _CurrentRectangleBorderWidth;
        }

        /// <summary>
        /// Recolours every thumbnail and recomputes `_TimeSpentInSecondsForBooklet` from the
        /// booklet's navigation records.
        /// </summary>
        private void RefreshThumbBackgroundColor()
        {
            // A page counts as visited if any record for this booklet names it with an index above
            // 0; the current page is added even without a record, and duplicates only repaint the
            // same thumbnail.
            List<int> annotatedPages = _CurrentBooklet.PageNavigations.Where(pn => pn.BookletCode == _CurrentBooklet.BookletCode && pn.PageIndex > 0).Select(pn => pn.PageIndex).Distinct().ToList();
            annotatedPages.Add(gdvwBooklet.CurrentPage);

            _TimeSpentInSecondsForBooklet = 0;
            if (_CurrentBooklet.PageNavigations.Count > 0)
            {
                // Each record adds `OutTime` minus `InTime`, with an `OutTime` earlier than
                // `InTime` counted as zero. Example: 10:00:00–10:00:30 plus an entry whose
                // `OutTime` is earlier than its `InTime` gives 30 seconds.
                _TimeSpentInSecondsForBooklet =
                    (int)_CurrentBooklet.PageNavigations.Where(pn => pn.BookletCode == _CurrentBooklet.BookletCode)
                    .Select(pn => (pn.OutTime < pn.InTime ? pn.InTime : pn.OutTime).Subtract(pn.InTime).TotalSeconds)
                    .ToList().Sum();
            }

            // Every thumbnail is first painted red, then pages 1 and 2 are painted green
            // unconditionally, along with the visited pages.
            for (int i = 1; i <= gdtnBookletPages.ItemCount; i++)
                UpdateThumbPageVisibleStatus(i, Colors.Red);

            UpdateThumbPageVisibleStatus(1, Colors.LimeGreen);
            UpdateThumbPageVisibleStatus(2, Colors.LimeGreen);
            foreach (int item in annotatedPages)
                UpdateThumbPageVisibleStatus(item, Colors.LimeGreen);
        }

        private void UpdateThumbPageVisibleStatus(int pageIndex, Color backgroundColor)
        {
            // Thumbnail items are 0-based while page numbers are 1-based, so page 1 maps to item
            // 0.
            gdtnBookletPages.SetItemBackgroundColor(pageIndex - 1, backgroundColor);
        }

        private void ResetNavigationButtons()
        {
            dbbiMoveFirst.IsEnabled = true;
            dbbiMovePrevious.IsEnabled = true;
            dbbiMoveNext.IsEnabled = true;
            dbbiMoveLast.IsEnabled = true;

            // All four buttons start enabled. On the first page, First and Previous are disabled;
            // on the last page, which may be the first too, Next and Last are disabled.
            if (gdvwBooklet.CurrentPage <= 1)
            {
                dbbiMoveFirst.IsEnabled = false;
                dbbiMovePrevious.IsEnabled = false;
            }
            if (gdvwBooklet.CurrentPage == gdvwBooklet.PageCount)
            {
                dbbiMoveLast.IsEnabled = false;
                dbbiMoveNext.IsEnabled = false;
            }
        }

        private void MoveFirst()
        {
            gdvwBooklet.DisplayFirstPage();
        }

        private void MovePrevious()
        {
            gdvwBooklet.DisplayPreviousPage();
        }

        private void MoveNext()
        {
            gdvwBooklet.DisplayNextPage();
        }

        private void MoveLast()
        {
            gdvwBooklet.DisplayLastPage();
        }

        private void AddPageNavigationDetails(AllotedBookletPageNavigationModel navigationDetails)
        {
            // The list is created on first use, so a booklet loaded without navigation records can
            // still collect them.
            if (_CurrentBooklet.PageNavigations == null)
                _CurrentBooklet.PageNavigations = new List<AllotedBookletPageNavigationModel>();
            _CurrentBooklet.PageNavigations.Add(navigationDetails);
        }

        private AllotedBookletPageNavigationModel GetPageNavigationDetails(int pageNo, bool isEmptyPage, DateTime inTime,
            DateTime outTime)
        {
            AllotedBookletPageNavigationModel navigationDetails = new AllotedBookletPageNavigationModel();

            navigationDetails.BookletCode = _CurrentBooklet.BookletCode;
            navigationDetails.SubjectCode = Globals.CurrentValuator.CurrentSetting.SubjectCode;
            navigationDetails.ValuationTypeCode = Globals.CurrentValuator.CurrentSetting.ValuationTypeCode;
            navigationDetails.IPAddress = GetCurrentIPAddress();
            navigationDetails.PageIndex = pageNo;
            navigationDetails.IsEmptyPage = isEmptyPage;
            navigationDetails.InTime = inTime;
            // When both times are equal, `OutTime` keeps the model's default; if that falls before
            // `inTime`, `RefreshThumbBackgroundColor` counts the record as zero seconds.
            if (inTime != outTime)
                navigationDetails.OutTime = outTime;
            return navigationDetails;
        }

        private void SetAnnotationsSelectable(bool canSelect)
        {
            // `GetAnnotationCount` is read again on every pass of the loop, and null entries are
            // skipped rather than stopping it.
            if (gdvwBooklet.GetAnnotationCount() == 0) return;

            for (int i = 0; i < gdvwBooklet.GetAnnotationCount(); i++)
            {
                Annotation annotation = gdvwBooklet.GetAnnotationFromIdx(i);
                if (annotation == null)
                    continue;
                annotation.CanSelect = canSelect;
            }
        }

        /// <summary>
        /// Re-arms the tool recorded in `_CurrentAnnotation`; with `None` or an unmatched value
        /// nothing happens.
        /// </summary>
        private void SetAnnotations()
        {
            if (_CurrentAnnotation == Annotations.FreeHand)
            {
                AddFreehand();
                return;
            }

            if (_CurrentAnnotation == Annotations.Highlighter)
            {
                AddHighlighter();
                return;
            }

            if (_CurrentAnnotation == Annotations.Rectangle)
            {
                AddRectangle();
                return;
            }

            // Text is not re-armed: the tool resets to `None` and its button is unchecked, so each
            // text annotation needs a fresh entry through `AddTextAnnotation`.
            if (_CurrentAnnotation == Annotations.Text)
            {
                _CurrentAnnotation = Annotations.None;
                dbciDrawText.IsChecked = false;
                return;
            }

            if (_CurrentAnnotation == Annotations.EmbeddedImageTick)
            {
                AddTick();
                return;
            }

            if (_CurrentAnnotation == Annotations.EmbeddedImageCross)
            {
                AddCross();
            }
        }

        /// <summary>
        /// Each `Add*` tool method calls this first and then shows only its own option controls, so
        /// options from the previously chosen tool disappear.
        /// </summary>
        private void HideAnnotationGroups()
        {
            dbisHighlighter.IsVisible = false;
            bbgHighlighterGroup.IsVisible = false;
            dbisHighlighter.IsVisible = false;
            dbeiDrawTextFont.IsVisible = false;
            dbeiDrawTextFontSize.IsVisible = false;
            dbeiDrawTextFontColor.IsVisible = false;
            dbisDrawText.IsVisible = false;
            dbeiFreehandColor.IsVisible = false;
            dbeiFreehandThinkness.IsVisible = false;
            dbisFreeHand.IsVisible = false;
            dbeiRectangleBorderColor.IsVisible = false;
            dbeiRectangleFillColor.IsVisible = false;
            dbeiRectangleBorderThinkness.IsVisible = false;
        }

        private void AddHighlighter()
        {
            HideAnnotationGroups();
            // Both the group and the colour picker follow `CanChangeHighlighterColor`, so the
            // valuator sees them only when allowed to change the colour.
            bbgHighlighterGroup.IsVisible = Globals.CurrentValuator.CurrentSetting.ValuationSettings.CanChangeHighlighterColor;
            dsbiHighlighterColor.IsVisible = Globals.CurrentValuator.CurrentSetting.ValuationSettings.CanChangeHighlighterColor;
            gdvwBooklet.AddFreeHandHighlighterAnnotInteractive(_CurrentHighlightColor, _CurrentHighlightThinkness);

            _CurrentAnnotation = Annotations.Highlighter;
        }

        private string GetAnnotationText()
        {
            // Resolves the popup from the Autofac container, clears any earlier text, and reads
            // the box after `LoadPopupWindow` returns.
            IContainer container = Bootstrapper.Container;
            InputView inputView = container.Resolve<InputView>();
            inputView.InputText.Text = string.Empty;
            Globals.LoadPopupWindow(inputView, Window.GetWindow(this), "Text Annotation", 135, 350);
            return inputView.InputText.Text;
        }

        private void AddTextAnnotation()
        {
            HideAnnotationGroups();
            bool isTextAnnotationChangeable = Globals.CurrentValuator.CurrentSetting.ValuationSettings.CanChangeFontColor;
            dbeiDrawTextFont.IsVisible = isTextAnnotationChangeable;
            dbeiDrawTextFontSize.IsVisible = isTextAnnotationChangeable;
            dbeiDrawTextFontColor.IsVisible = isTextAnnotationChangeable;
            dbisDrawText.IsVisible = isTextAnnotationChangeable;
            string text = GetAnnotationText();
            text = text.Trim();
            // Blank or whitespace-only input adds nothing and leaves `_CurrentAnnotation`
            // unchanged, though the text options shown above stay visible.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            gdvwBooklet.AddTextAnnotationInteractive(
                text,
                _CurrentSNFontColor,
                _CurrentSNFontFamily,
                System.Drawing.FontStyle.Regular,
                _CurrentSNFontSize,
                true,
                Colors.Transparent,
                Colors.Transparent,
                0.75f,
                0);

            // The viewer's status after the call decides success; on failure the exception is
            // thrown before `_CurrentAnnotation` becomes `Text`.
            if (gdvwBooklet.GetStat() != GdPictureStatus.OK)
                throw new Exception("Unable to add Annotation");

            _CurrentAnnotation = Annotations.Text;
        }

        private void AddFreehand()
        {
            HideAnnotationGroups();
            // Thickness and the separator follow the colour control's visibility, so all three
            // freehand options appear or hide together.
            dbeiFreehandColor.IsVisible = Globals.CurrentValuator.CurrentSetting.ValuationSettings.CanChangeFreeHandColor;
            dbeiFreehandThinkness.IsVisible = dbeiFreehandColor.IsVisible;
            dbisFreeHand.IsVisible = dbeiFreehandColor.IsVisible;
            gdvwBooklet.AddFreeHandAnnotInteractive(_CurrentFreehandStrokingColor, _CurrentFreehandLineWidth,
                PenLineCap.Flat, PenLineCap.Flat, 1);
            _CurrentAnnotation = Annotations.FreeHand;
        }

        private void AddRectangle()
        {
            HideAnnotationGroups();
            // Fill colour and border width follow the border-colour control, so all three
            // rectangle options depend on `CanChangeRectangleColor`.
            dbeiRectangleBorderColor.IsVisible = Globals.CurrentValuator.CurrentSetting.ValuationSettings.CanChangeRectangleColor;
            dbeiRectangleFillColor.IsVisible = dbeiRectangleBorderColor.IsVisible;
            dbeiRectangleBorderThinkness.IsVisible = dbeiRectangleBorderColor.IsVisible;
            gdvwBooklet.AddRectangleAnnotInteractive(false, true,
                _CurrentRectangleFillColor,
                _CurrentRectangleBorderColor,
                _CurrentRectangleBorderWidth, 1);
            _CurrentAnnotation = Annotations.Rectangle;
        }

        private void AddTick()
        {
            HideAnnotationGroups();
            // Tick and cross are image annotations from `_TickPath` and `_CrossPath`; neither has
            // option controls, so they only hide the other groups.
            gdvwBooklet.AddEmbeddedImageAnnotInteractive(_TickPath, false, Colors.White, 0.02f, 1);
            _CurrentAnnotation = Annotations.EmbeddedImageTick;
        }

        private void AddCross()
        {
            HideAnnotationGroups();
            gdvwBooklet.AddEmbeddedImageAnnotInteractive(_CrossPath, false, Colors.White, 0.02f, 1);
            _CurrentAnnotation = Annotations.EmbeddedImageCross;
        }

        /// <summary>
        /// Each access reads the whole file again from disk; nothing is cached.
        /// </summary>
        private string TickImageContent => File.ReadAllText(_TickPath);
        private string CrossImageContent => File.ReadAllText(_CrossPath);
        private string MaskImageContent => File.ReadAllText(_maskPath);

        private async Task<int> RemoveSelectedAnnotation()
        {
            // The selected annotation is removed from the viewer first, then every page is saved
            // again, so a page left with no annotations has its stored record deleted; the result
            // is `SaveAnnotationsAsync`'s count of saved pages.
            gdvwBooklet.DeleteAnnotation(gdvwBooklet.GetSelectedAnnotationIdx());
            return await SaveAnnotationsAsync();
        }
    }
}
