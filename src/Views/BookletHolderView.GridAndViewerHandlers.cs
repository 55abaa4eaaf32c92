/*
 * Handles the events of a booklet marking screen: the question score grid, the booklet page
 * viewer, the mouse-mode and submit buttons, and the annotation tool settings. A mark edit passes
 * first through tblvwMarksScored_ValidateCell, which sets isMarksValid and may clear
 * _CurrentAnnotation. Only then does tblvwMarksScored_CellValueChanged save the mark and place or
 * remove its note on the page. gdvwBooklet_AnnotationAddedByUser reads that shared state, together
 * with _CurrentQuestionNo, to size or lock the shape just drawn, and then saves all annotations.
 * Page changes close and save the timing record of the page being left before a new one starts.
 * Tool setting changes update _CurrentBooklet's valuation settings and persist them.
 */
using ePen.Models;
using GdPicture14;
using GdPicture14.Annotations;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using System.Windows.Media;
using System.Windows.Controls;
using ePen.Helpers;
using System.Collections.Concurrent;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Bars;
using System.Windows.Threading;
using DevExpress.Xpf.Docking;

namespace ePen.Views
{
    public partial class BookletHolderView
    {
        //async - await Since this is an async void method, the method will return when it reaches the first await because the awaitable objects haven't completed yet.
        private async void tblvwMarksScored_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            try
            {
                // Edits to any other column, and all edits on a booklet that is not editable, do
                // nothing here.
                if (CurrentBookletEditable && (e.Column.FieldName == "IsAttempted" || e.Column.FieldName == "MarksScored"))
                {
                    int affectedCount;
                    // The MarksScored branch always returns, so the code below it runs only for
                    // the IsAttempted checkbox.
                    if (e.Column.FieldName == "MarksScored")
                    {
                        // The boxed values are compared by value, so re-entering the same mark
                        // only refreshes its note.
                        if (Equals(e.OldValue, e.Value)) //When Text is Changed to same value set in Textbox.
                        {
                            // The note text is built as "Q{DisplayTitle} - {mark}", so question
                            // title 3a with a mark of 4 gives "Q3a - 4".
                            affectedCount = await SetMarkAnnotationInteractiveAsync(string.Format("Q{0} - {1}", (e.Row as QuestionPaperQuestionScoreModel).QPQuestion.DisplayTitle, e.Value), (e.Row as QuestionPaperQuestionScoreModel).QuestionPaperQuestionId, shouldRefreshPage: true);
                        }
                        else
                        {
                            QuestionPaperQuestionScoreModel questionScore = e.Row as QuestionPaperQuestionScoreModel;
                            // The row's booklet, subject, valuation type, question and attempted
                            // flag are saved together with both the old and the new mark. If the
                            // save throws, the catch below puts the old mark back in the row.
                            long pageScoreId = await SaveMarksAsync(questionScore.BookletCode, questionScore.SubjectCode, questionScore.ValuationTypeCode, questionScore.QuestionPaperQuestionId, questionScore.IsAttempted, (double)e.OldValue, (double)e.Value);
                            // The footer total is recomputed only after the save succeeds, so it
                            // shows the new mark before the note is placed.
                            this.dgdcScoringMarks.UpdateTotalSummary();
                            affectedCount = await SetMarkAnnotationInteractiveAsync(string.Format("Q{0} - {1}", (e.Row as QuestionPaperQuestionScoreModel).QPQuestion.DisplayTitle, e.Value), (e.Row as QuestionPaperQuestionScoreModel).QuestionPaperQuestionId, shouldRefreshPage: true);
                        }
                        return;
                    }

                    // For IsAttempted, e.Value is the new checkbox state as a boxed bool.
                    if ((bool)e.Value)
                    {
                        this.dgdcQuestions.Columns["MarksScored"].AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                        // When a question is ticked, its mark column becomes editable. The raw
                        // MarksScored value, not a formatted label, is sent to place the note, and
                        // the viewer is then set back to the default mouse mode.
                        affectedCount = await SetMarkAnnotationInteractiveAsync((e.Row as QuestionPaperQuestionScoreModel).MarksScored, (e.Row as QuestionPaperQuestionScoreModel).QuestionPaperQuestionId, false);
                        gdvwBooklet.MouseMode = ViewerMouseMode.MouseModeDefault;
                    }
                    else
                    {
                        // Unticking locks the mark column and sets the mark to 0 in both the model
                        // and the grid cell. It then deletes that question's mark note, so an
                        // unattempted question keeps no score on the page.
                        this.dgdcQuestions.Columns["MarksScored"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                        QuestionPaperQuestionScoreModel questionScore = e.Row as QuestionPaperQuestionScoreModel;
                        double previousScore = questionScore.MarksScored;
                        var grid = (e.OriginalSource as TableView).Grid;
                        (e.Row as QuestionPaperQuestionScoreModel).MarksScored = 0;
                        grid.SetCellValue(e.RowHandle, grid.Columns["MarksScored"], 0);
                        affectedCount = await DeleteMarkAnnotationAsync((e.Row as QuestionPaperQuestionScoreModel).QuestionPaperQuestionId);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed marks edit rolls the row back to OldValue in both the model and the
                // cell. When the changed column was IsAttempted, OldValue is a bool and no mark
                // is rolled back.
                var grid = (e.OriginalSource as TableView).Grid;
                if (e.Column.FieldName == "MarksScored")
                {
                    (e.Row as QuestionPaperQuestionScoreModel).MarksScored = (double)e.OldValue;
                    grid.SetCellValue(e.RowHandle, grid.Columns["MarksScored"], e.OldValue);
                }
                // Every handler in this file reports errors the same way: the exception message,
                // captioned with the handler's own name.
                Globals.ShowErrorMessage(ex.Message, "tblvwMarksScored_CellValueChanged");
            }
        }

        private void dgdcScoringMarks_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            try
            {
                if (e.Column.FieldName == "MarksScored")
                {
                    // The cell is shown blank only when the mark is 0 and the question is not
                    // attempted. A 0 given on an attempted question still shows "0". Any exception
                    // is swallowed, and the grid's default text is kept.
                    if (Convert.ToDouble(e.Value) == 0 && !(e.Row as QuestionPaperQuestionScoreModel).IsAttempted)
                        e.DisplayText = string.Empty;
                }
            }
            catch (Exception)
            {

            }
        }

        private async void tblvwMarksScored_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // On a booklet that cannot be edited, every key is marked handled, so no typing
                // reaches the grid editors.
                if (!CurrentBookletEditable)
                {
                    e.Handled = true;
                    return;
                }
                
                // Space flips the focused row's IsAttempted flag instead of typing a space into
                // the editor.
                if (e.Key == Key.Space)
                {
                    InplaceBaseEdit element;
                    // The key can come from the TextBox inside a TextEdit or from the in-place
                    // editor itself. Both paths walk up the visual tree to the
                    // LightweightCellEditor to reach the owning TableView and grid.
                    if (e.OriginalSource is TextBox)
                        element = ((((TextBox)e.OriginalSource).GetVisualParent() as TextEdit).GetVisualParent() as InplaceBaseEdit);
                    else
                        element = (e.OriginalSource as InplaceBaseEdit);

                    LightweightCellEditor cellEditor = element.GetVisualParent() as LightweightCellEditor;

                    EditGridCellData gridCellData = cellEditor.CellData as EditGridCellData;
                    TableView tblView = gridCellData.View as TableView;
                    var grid = tblView.Grid;
                    // Only grids that have an IsAttempted column react. Any pending edit is
                    // committed first, so a mark typed before the Space is kept. e.Handled stops
                    // the space from reaching the editor.
                    if (grid.Columns["IsAttempted"] != null)
                    {
                        tblView.CommitEditing();
                        grid.SetFocusedRowCellValue("IsAttempted", !(bool)grid.GetFocusedRowCellValue("IsAttempted"));
                        e.Handled = true;
                    }
                }
                else if (e.Key == Key.Escape)
                {
                    // The same visual-tree walk as for Space finds the grid whose focused row is
                    // used.
                    InplaceBaseEdit element;
                    if (e.OriginalSource is TextBox)
                        element = ((((TextBox)e.OriginalSource).GetVisualParent() as TextEdit).GetVisualParent() as InplaceBaseEdit);
                    else
                        element = (e.OriginalSource as InplaceBaseEdit);

                    LightweightCellEditor cellEditor = element.GetVisualParent() as LightweightCellEditor;

                    EditGridCellData gridCellData = cellEditor.CellData as EditGridCellData;
                    TableView tblView = gridCellData.View as TableView;
                    var grid = tblView.Grid;
                    var marks = grid.GetFocusedRowCellValue("MarksScored");
                    // Escape sends the focused row's mark and question to SetMarkAnnotationInteractiveAsync.
                    int affectedCount = await SetMarkAnnotationInteractiveAsync(marks, Convert.ToInt32(grid.GetFocusedRowCellValue("QuestionPaperQuestionId")), false);
                }
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "tblvwMarksScored_KeyDown");
            }
        }

        private void tblvwMarksScored_ValidateCell(object sender, GridCellValidationEventArgs e)
        {
            try
            {
                // Unticking IsAttempted is accepted at once. Ticking it is checked against the
                // section rules across every row in the grid's item list.
                if (e.Column.FieldName == "IsAttempted")
                {
                    if (!(bool)e.Value) return;

                    var attemptGrid = (e.Source as TableView).Grid;
                    e.IsValid = IsValidAttemptQuestionsBySection((attemptGrid.ItemsSource as List<QuestionPaperQuestionScoreModel>));
                    // Each failed check sets the cell error, clears _CurrentAnnotation to None and
                    // sets isMarksValid to false. That flag stops
                    // gdvwBooklet_AnnotationAddedByUser from styling a mark note.
                    if (!e.IsValid)
                    {
                        e.SetError("Invalid No. of Questions scored");
                        _CurrentAnnotation = Annotations.None;
                        isMarksValid = false;
                        return;
                    }
                }

                if (Convert.ToDouble(e.Value) < 0)
                {
                    e.IsValid = false;
                    e.SetError("Invalid Marks, Marks cannot be less than 0.");
                    _CurrentAnnotation = Annotations.None;
                    isMarksValid = false;
                    return;
                }

                // Marks must lie between 0 and MaxMarks, both included. With MaxMarks 5, a mark of
                // 5 passes and 5.5 fails.
                if (Convert.ToDouble(e.Value) > (e.Row as QuestionPaperQuestionScoreModel).MaxMarks)
                {
                    e.IsValid = false;
                    e.SetError("Invalid Marks, Marks cannot be greater than max marks.");
                    _CurrentAnnotation = Annotations.None;
                    isMarksValid = false;
                    return;
                }

                // The answerable-questions check runs only when a question goes from no mark to a
                // positive mark. Changing 3 to 4 skips it, entering 0 skips it, and 0 to 2 runs
                // it.
                if (Convert.ToDouble(e.Value) == 0 || Convert.ToDouble(e.CellValue) > 0)
                {
                    isMarksValid = true;
                    return;
                }

                var marksGrid = (e.Source as TableView).Grid;
                e.IsValid = IsValidAnswerableQuestionsBySection((marksGrid.ItemsSource as List<QuestionPaperQuestionScoreModel>));
                if (!e.IsValid)
                {
                    e.SetError("Invalid No. of Questions scored");
                    _CurrentAnnotation = Annotations.None;
                    isMarksValid = false;
                    return;
                }
                isMarksValid = true;
            }
            catch (Exception ex)
            {
                // When an exception is thrown here, e.IsValid and isMarksValid keep whatever
                // values they had before it.
                Globals.ShowErrorMessage(ex.Message, "tblvwMarksScored_ValidateCell");
            }
        }

        #region GridEventHandlers
        private void dgdcQuestions_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Column widths are recomputed each time the question grid is resized.
                ResetColumnWidth();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "dgdcQuestions_SizeChanged");
            }
        }

        private void dgdcScoringMarks_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // When keyboard focus leaves the scoring grid, a half-typed mark is committed, so
                // it goes through validation and saving without pressing Enter.
                if (!dgdcScoringMarks.IsKeyboardFocusWithin)
                {
                    dgdcScoringMarks.View.CommitEditing();
                }
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "dgdcScoringMarks_IsKeyboardFocusWithinChanged");
            }
        }

        #endregion GridEventHandlers
        #region Viewer Event Handlers
        private async void gdvwBooklet_PageChanged(object sender, PageChangedEventArgs e)
        {
            try
            {
                // Pages 1 and 2 are never left showing; the viewer jumps to page 3. DisplayPage
                // raises PageChanged again for page 3, which records the visit, so this run stops.
                if (gdvwBooklet.CurrentPage == 1 || gdvwBooklet.CurrentPage == 2) //if first page is instructions - Do Not Show - p2 - p3 
                {
                    gdvwBooklet.DisplayPage(3);
                    return;
                }
                // _PreviousPageNo is above 0 only once a page has been shown. The record for that
                // page gets its out time, is saved and is added to the list before the new page's
                // record replaces it. The first page shown skips this step.
                if (_PreviousPageNo > 0)
                {
                    CurrentPageNavigation.OutTime = DateTime.Now;
                    int affectedRecordsCount = await SavePageNavigationDetailsAsync(CurrentPageNavigation);
                    AddPageNavigationDetails(CurrentPageNavigation);
                }
                // The new page becomes the one being timed. Its record starts with both times set
                // to now.
                _PreviousPageNo = this.gdvwBooklet.CurrentPage;
                _CurrentPageLoadedOn = DateTime.Now;
                CurrentPageNavigation = GetPageNavigationDetails(_PreviousPageNo, false, DateTime.Now, DateTime.Now);

                // The thumbnail of the current page is coloured lime green to mark it as visited.
                UpdateThumbPageVisibleStatus(gdvwBooklet.CurrentPage, Colors.LimeGreen);
                // The status bar shows the current page over the page count, for example "4 / 12".
                UpdatePageIndexStatusBar(string.Format("{0} / {1}", gdvwBooklet.CurrentPage.ToString(), gdvwBooklet.PageCount.ToString()));
                gdvwBooklet.SetVerticalScrollBarPosition(0);
                // Thumbnail items are zero-based, so page 4 selects item 3. The page scroll is
                // reset to the top first.
                gdtnBookletPages.SelectItem(gdvwBooklet.CurrentPage - 1);
                CheckAndEnableSubmitButtons();
                ResetNavigationButtons();

                // This runs only when a following page exists. EnsureVisibleItem(CurrentPage) uses
                // the zero-based index, so it scrolls the strip to the next page's thumbnail.
                // SetAnnotations is called only here, so on the last page it is not called.
                if (gdvwBooklet.CurrentPage + 1 <= gdvwBooklet.PageCount)
                {
                    gdtnBookletPages.EnsureVisibleItem(gdvwBooklet.CurrentPage);
                    SetAnnotations();
                }
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "gdvwBooklet_PageChanged");
            }
        }

        private async void gdvwBooklet_AnnotationAddedByUser(object sender, AnnotationAddedByUserEventArgs e)
        {
            try
            {
                // _CurrentAnnotation holds the tool chosen before the click. It decides which type
                // the new annotation is cast to and what size it gets.
                if (_CurrentAnnotation == Annotations.EmbeddedImageTick)
                {
                    var tick = (AnnotationEmbeddedImage)this.gdvwBooklet.GetAnnotationFromIdx(e.AnnotationIdx);
                    tick.Height = 0.5f;
                    tick.Width = 0.5f;
                }
                else if (_CurrentAnnotation == Annotations.EmbeddedImageCross)
                {
                    var cross = (AnnotationEmbeddedImage)this.gdvwBooklet.GetAnnotationFromIdx(e.AnnotationIdx);
                    cross.Height = 0.5f;
                    cross.Width = 0.5f;
                }
                else if (_CurrentAnnotation == Annotations.Mask)
                {
                    var mask = (AnnotationEmbeddedImage)this.gdvwBooklet.GetAnnotationFromIdx(e.AnnotationIdx);
                    // The mask shape takes its size from MaskPageHeight and MaskPageWidth, not a
                    // fixed size.
                    mask.Height = MaskPageHeight;
                    mask.Width = MaskPageWidth;
                }
                else if (_CurrentAnnotation == Annotations.Text)
                {
                    var text = (AnnotationText)this.gdvwBooklet.GetAnnotationFromIdx(e.AnnotationIdx);
                    text.Height = 1.15f;
                    text.Width = 2.95f;
                }
                else if (_CurrentAnnotation == Annotations.MarkDrawing && isMarksValid)
                {
                    var text = (AnnotationText)this.gdvwBooklet.GetAnnotationFromIdx(e.AnnotationIdx);
                    // The mark note is shifted 0.85 up and to the left and sized to its text. It
                    // is locked against delete, edit and rotate but can still be moved and
                    // selected. Its Tag holds the question number, which ties it to its grid row.
                    text.Left = text.Left - 0.85f;
                    text.Top = text.Top - 0.85f;
                    text.AutoSize = true;
                    text.CanDelete = false;
                    text.CanSelect = true;
                    text.CanEditText = false;
                    text.CanEdit = false;
                    text.CanMove = true;
                    text.CanRotate = false;
                    text.Tag = _CurrentQuestionNo.ToString();
                    // The question number and the tool are reset, so the next click on the page
                    // does not place another mark note.
                    _CurrentQuestionNo = 0;
                    _CurrentAnnotation = Annotations.None;
                }
                // After any added shape, annotations are made non-selectable and all of them are
                // saved before SetAnnotations runs. A failed save skips SetAnnotations.
                SetAnnotationsSelectable(false);
                int affectedRecordsCount = await SaveAnnotationsAsync();
                SetAnnotations();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "gdvwBooklet_AnnotationAddedByUser");
            }
        }

        private void gdvwBooklet_AnnotationSelected(object sender, AnnotationSelectedEventArgs e)
        {
            try
            {
                // Only annotations with an empty Tag show the draw and remove items, so mark
                // notes, which carry a question number, do not offer removal.
                if (string.IsNullOrEmpty(this.gdvwBooklet.GetAnnotationFromIdx(e.AnnotationIdx).Tag))
                {
                    dbisDrawAnnotation.IsVisible = true;
                    dbbiAnnotationRemove.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "gdvwBooklet_AnnotationSelected");
            }
        }

        private void gdvwBooklet_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                System.Windows.Point p = e.GetPosition(this.gdvwBooklet);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "gdvwBooklet_MouseDown");
            }
        }

        private void gdvwBooklet_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // GetSelectedAnnotationIdx returns -1 when nothing is selected. The remove item is
                // hidden then and stays visible while a selection exists.
                int selectedAnnotation = this.gdvwBooklet.GetSelectedAnnotationIdx();
                if (selectedAnnotation > -1) return;

                dbbiAnnotationRemove.IsVisible = false;
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "gdvwBooklet_MouseMove");
            }
        }

        private void dbciAutoScroll_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            try
            {
                // The auto-scroll group is hidden first and shown again only when the option is
                // checked.
                drpgAutoScroll.IsVisible = false;
                if (dbciAutoScroll.IsChecked.Value)
                {
                    drpgAutoScroll.IsVisible = true;
                    // The speed value is scaled by 100000 before being passed on, so a speed of 3
                    // gives 300000.
                    ResetScroller(Convert.ToInt64(dbeiScrollSpeed.EditValue) * 100000);
                }
                else
                {
                    StopScroller();
                }
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "dbciAutoScroll_CheckedChanged");
            }
        }
        
        private void dbeiScrollSpeed_EditValueChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // The scroller is stopped and restarted with the new speed, using the same 100000
                // scaling, whatever the auto-scroll check state is.
                StopScroller();
                ResetScroller(Convert.ToInt64(dbeiScrollSpeed.EditValue) * 100000);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "dbeiScrollSpeed_EditValueChanged");
            }
        }

        private void dbciManualScroll_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            try
            {
                
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "dbciManualScroll_CheckedChanged");
            }
        }
        
        #endregion ViewerEventHandlers
        #region Menu Bar Buttons
        private void SetMouseModeAreaSelection_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Area selection leaves annotation selectability as it is, while the pan,
                // magnifier and zoom buttons below turn it off.
                SetMouseModeAreaSelection();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "SetMouseModeAreaSelection_ItemClick");
            }
        }

        private void SetMouseModePan_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                SetMouseModePan();
                SetAnnotationsSelectable(false);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "SetMouseModePan_ItemClick");
            }
        }

        private void SetMouseModeMagnifier_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                SetMouseModeMagnifier();
                SetAnnotationsSelectable(false);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "SetMouseModeMagnifier_ItemClick");
            }
        }

        private void SetMouseModeZoomAreaSelection_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                SetMouseModeZoomAreaSelection();
                SetAnnotationsSelectable(false);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "SetMouseModeZoomAreaSelection_ItemClick");
            }
        }

        private void dbeiMagZoom_EditValueChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each magnifier setting returns while gdvwBooklet is null.
                if (gdvwBooklet == null) return;
                // The zoom editor value is a percentage, so 150 gives a MagnifierZoom of 1.5.
                gdvwBooklet.MagnifierZoom = (Convert.ToDouble(dbeiMagZoom.EditValue) / 100);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "dbeiMagZoom_EditValueChanged");
            }
        }

        private void dbeiMagWidth_EditValueChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (gdvwBooklet == null) return;
                // Width and height are passed to the viewer without scaling.
                gdvwBooklet.MagnifierWidth = Convert.ToDouble(dbeiMagWidth.EditValue); ;
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "dbeiMagWidth_EditValueChanged");
            }
        }

        private void dbeiMagHeight_EditValueChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (gdvwBooklet == null) return;
                gdvwBooklet.MagnifierHeight = Convert.ToDouble(dbeiMagHeight.EditValue);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "dbeiMagHeight_EditValueChanged");
            }
        }

        private async void SubmitAndLoadNewBooklet_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Submitting and loading the next booklet is handled by
                // SubmitAndLoadNewBookletAsync. This handler only reports its errors.
                int affectedRecordsCount = await SubmitAndLoadNewBookletAsync();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "SubmitAndLoadNewBooklet_ItemClick");
            }
        }

        private async void SubmitInvalid_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                int affectedRecordsCount = await SubmitInvalid();
                // The submit group is disabled only after SubmitInvalid finishes. If it throws,
                // the group stays enabled.
                this.drpgSubmit.IsEnabled = false;
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "SubmitInvalid_ItemClick");
            }
        }

        private async void SubmitAndExit_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Submitting and exiting is handled by SubmitAndExitAsync. This handler only
                // reports its errors.
                int affectedRecordsCount = await SubmitAndExitAsync();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "SubmitAndExit_ItemClick");
            }
        }
        #endregion Menu Bar Buttons
        #region Annotations Menu Options
        private void AddHighlighter_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Choosing the highlighter turns off annotation selection, so clicks draw instead
                // of picking existing shapes.
                AddHighlighter();
                SetAnnotationsSelectable(false);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "AddHighlighter_ItemClick");
            }
        }

        private async void dclrHighlight_ColorChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a loaded booklet there are no valuation settings to update, so tool
                // setting changes are ignored.
                if (_CurrentBooklet == null) return;
                _CurrentHighlightColor = (Color)(sender as BarEditItem).EditValue;
                // The colour is kept in the field for drawing and stored as an int in the
                // booklet's settings. The settings are saved before the highlighter is reapplied,
                // so a failed save leaves the field and settings changed but the tool not
                // refreshed.
                _CurrentBooklet.ValuatorSetting.ValuationSettings.HighlighterColor = Globals.ColorToInt(_CurrentHighlightColor);
                int affectedRecordsCount = await SaveValuatorValuationSetting(_CurrentBooklet.ValuatorSetting.ValuationSettings);
                AddHighlighter();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "dclrHighlight_ColorChanged");
            }
        }

        private async void dsbiHighlighterThinkness_EditValueChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_CurrentBooklet == null) return;
                // EditValue is unboxed straight to float, so the editor must hold a float value,
                // not another numeric type.
                _CurrentHighlightThinkness = (float)(sender as BarEditItem).EditValue;
                _CurrentBooklet.ValuatorSetting.ValuationSettings.HighlighterThinkness = _CurrentHighlightThinkness;
                int affectedRecordsCount = await SaveValuatorValuationSetting(_CurrentBooklet.ValuatorSetting.ValuationSettings);
                // The highlighter is reapplied so the next stroke uses the new thickness.
                AddHighlighter();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "dsbiHighlighterThinkness_EditValueChanged");
            }
        }
        
        private void AddTextAnnotation_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (_CurrentBooklet == null) return;
                // The text tool needs a loaded booklet. Like the other tools, it turns off
                // annotation selection.
                AddTextAnnotation();
                SetAnnotationsSelectable(false);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "AddTextAnnotation_ItemClick");
            }
        }

        private async void dbeiDrawTextFont_EditValueChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_CurrentBooklet == null) return;
                // Font family, size and colour are only stored and saved. Unlike the highlighter
                // handlers, no tool is reapplied after the save.
                _CurrentSNFontFamily = (sender as BarEditItem).EditValue.ToString();
                _CurrentBooklet.ValuatorSetting.ValuationSettings.FontFamily = _CurrentSNFontFamily;
                int affectedRecordsCount = await SaveValuatorValuationSetting(_CurrentBooklet.ValuatorSetting.ValuationSettings);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "dbeiDrawTextFont_EditValueChanged");
            }
        }

        private async void dbeiDrawTextFontSize_EditValueChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_CurrentBooklet == null) return;
                // The size is parsed from the editor's text with float.Parse under the current
                // culture. Text that does not parse raises an error, and nothing is stored.
                _CurrentSNFontSize = float.Parse((sender as BarEditItem).EditValue.ToString());
                _CurrentBooklet.ValuatorSetting.ValuationSettings.FontSize = _CurrentSNFontSize;
                int affectedRecordsCount = await SaveValuatorValuationSetting(_CurrentBooklet.ValuatorSetting.ValuationSettings);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "dbeiDrawTextFontSize_EditValueChanged");
            }
        }

        private async void dbeiDrawTextFontColor_EditValueChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_CurrentBooklet == null) return;
                // The colour is stored as a Color for drawing and as an int in the saved settings.
                _CurrentSNFontColor = (Color)(sender as BarEditItem).EditValue;
                _CurrentBooklet.ValuatorSetting.ValuationSettings.FontColor = Globals.ColorToInt(_CurrentSNFontColor);
                int affectedRecordsCount = await SaveValuatorValuationSetting(_CurrentBooklet.ValuatorSetting.ValuationSettings);

            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "dbeiDrawTextFontColor_EditValueChanged");
            }
        }

        private void AddFreehand_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (_CurrentBooklet == null) return;
                // Freehand drawing needs a loaded booklet and turns off annotation selection, as
                // the other drawing tools do.
                AddFreehand();
                SetAnnotationsSelectable(false);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "AddFreehand_ItemClick");
            }
        }

        #endregion Annotations Menu Options
    }
}
