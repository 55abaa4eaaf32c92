/*
 * Handles the booklet view's ribbon commands: every handler wraps a call to a helper on this
 * partial class in try/catch and reports any exception through Globals.ShowErrorMessage, passing
 * the handler's own name. The freehand and rectangle style handlers read the new value from a bar
 * edit item and keep it in a _Current field. They copy it into the current booklet's
 * ValuatorSetting.ValuationSettings, await SaveValuatorValuationSetting, and then call AddFreehand
 * or AddRectangle again. The shape and navigation handlers switch annotation selection off
 * afterwards, while the rotate, fit and zoom handlers only delegate.
 */
using AutoMapper;
using DevExpress.Data;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using ePen.Views;
using GdPicture14;
using Newtonsoft.Json;
using System;
using System.Windows;

namespace ePen.Views
{
    /// <summary>
    /// Interaction logic for BookletHolderView.xaml
    /// </summary>
    public partial class BookletHolderView
    {
        /// <summary>
        /// Because this is an async void event handler, the try block must enclose the awaited
        /// save: a failure there is caught and shown instead of escaping to the dispatcher.
        /// </summary>
        private async void dbeiFreehandThinkness_EditValueChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no booklet loaded, the change is ignored entirely, so the _Current field
                // and the stored settings are never updated apart from each other.
                if (_CurrentBooklet != null)
                {
                    // This is an unboxing cast, so EditValue must hold a boxed float; a boxed
                    // double or null throws InvalidCastException or NullReferenceException, which
                    // the catch below shows.
                    _CurrentFreehandLineWidth = (float)((BarEditItem)sender).EditValue;
                    _CurrentBooklet.ValuatorSetting.ValuationSettings.FreeHandSize = _CurrentFreehandLineWidth;
                    // The field and the in-memory setting already hold the new width before this
                    // await; if the save throws, AddFreehand is skipped but the new value stays in
                    // memory.
                    var affectedRecordsCount = await SaveValuatorValuationSetting(_CurrentBooklet.ValuatorSetting.ValuationSettings);
                    AddFreehand();
                }
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "dbeiFreehandThinkness_EditValueChanged");
            }
        }

        /// <summary>
        /// Mirrors the thickness handler, but the colour is stored in the settings as an int
        /// produced by Globals.ColorToInt rather than as the Color itself.
        /// </summary>
        private async void dbeiFreehandColor_EditValueChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_CurrentBooklet != null)
                {
                    // EditValue must be a boxed System.Windows.Media.Color; any other type makes
                    // this cast throw before any state is changed.
                    _CurrentFreehandStrokingColor = (System.Windows.Media.Color)((BarEditItem)sender).EditValue;
                    _CurrentBooklet.ValuatorSetting.ValuationSettings.FreeHandColor = Globals.ColorToInt(_CurrentFreehandStrokingColor);
                    var affectedRecordsCount = await SaveValuatorValuationSetting(_CurrentBooklet.ValuatorSetting.ValuationSettings);
                    // AddFreehand runs only after the save completes, so it sees the settings with
                    // the new colour already assigned.
                    AddFreehand();
                }
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "dbeiFreehandColor_EditValueChanged");
            }
        }

        /// <summary>
        /// The rectangle command does nothing until a booklet is loaded.
        /// </summary>
        private void AddRectangle_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (_CurrentBooklet == null)
                    return;

                this.AddRectangle();

                // Selection is turned off after the rectangle helper runs, so the call order is
                // add first, then disable selection.
                SetAnnotationsSelectable(false);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "AddRectangle_ItemClick");
            }
        }

        /// <summary>
        /// Unlike the freehand handlers, the rectangle handlers read EditValue from their named
        /// control field rather than from sender.
        /// </summary>
        private async void dbeiRectangleBorderThinkness_EditValueChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_CurrentBooklet != null)
                {
                    // The unboxing cast requires a boxed float; on failure nothing after this line
                    // runs, so the settings keep the previous width.
                    _CurrentRectangleBorderWidth = (float)dbeiRectangleBorderThinkness.EditValue;
                    _CurrentBooklet.ValuatorSetting.ValuationSettings.RectangleBorderThinkness = _CurrentRectangleBorderWidth;
                    // If the save fails, the new width is already in both the field and the
                    // in-memory settings, but AddRectangle is not called again.
                    var affectedRecordsCount = await SaveValuatorValuationSetting(_CurrentBooklet.ValuatorSetting.ValuationSettings);
                    AddRectangle();
                }
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "dbeiRectangleBorderThinkness_EditValueChanged");
            }
        }

        /// <summary>
        /// Follows the same sequence as the border-width handler: cast, store the field, convert
        /// with Globals.ColorToInt, save, then AddRectangle.
        /// </summary>
        private async void dbeiRectangleBorderColor_EditValueChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_CurrentBooklet != null)
                {
                    _CurrentRectangleBorderColor = (System.Windows.Media.Color)dbeiRectangleBorderColor.EditValue;
                    _CurrentBooklet.ValuatorSetting.ValuationSettings.RectangleBorderColor = Globals.ColorToInt(_CurrentRectangleBorderColor);
                    var affectedRecordsCount = await SaveValuatorValuationSetting(_CurrentBooklet.ValuatorSetting.ValuationSettings);
                    AddRectangle();
                }
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "dbeiRectangleBorderColor_EditValueChanged");
            }
        }

        /// <summary>
        /// The fill colour goes into the RectangleColor setting, separate from
        /// RectangleBorderColor, so border and fill are stored and saved independently.
        /// </summary>
        private async void dbeiRectangleFillColor_EditValueChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_CurrentBooklet != null)
                {
                    _CurrentRectangleFillColor = (System.Windows.Media.Color)(dbeiRectangleFillColor.EditValue);
                    _CurrentBooklet.ValuatorSetting.ValuationSettings.RectangleColor = Globals.ColorToInt(_CurrentRectangleFillColor);
                    var affectedRecordsCount = await SaveValuatorValuationSetting(_CurrentBooklet.ValuatorSetting.ValuationSettings);
                    AddRectangle();
                }
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "dbeiRectangleFillColor_EditValueChanged");
            }
        }

        /// <summary>
        /// Follows the same pattern as the rectangle command: an early return with no booklet, then
        /// the helper, then selection off.
        /// </summary>
        private void AddTick_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (_CurrentBooklet == null)
                    return;

                this.AddTick();

                SetAnnotationsSelectable(false);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "AddTick_ItemClick");
            }
        }

        /// <summary>
        /// Follows the same pattern for crosses; the selection change only happens if AddCross does
        /// not throw.
        /// </summary>
        private void AddCross_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (_CurrentBooklet == null)
                    return;

                this.AddCross();

                SetAnnotationsSelectable(false);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "AddCross_ItemClick");
            }
        }

        /// <summary>
        /// This handler has no booklet check of its own, so it relies on RemoveSelectedAnnotation
        /// to cope with there being nothing to remove.
        /// </summary>
        private async void RemoveSelectedAnnotation_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                var affectedRecordsCount = await this.RemoveSelectedAnnotation();
                // These UI resets run only after the removal has been awaited; if the removal
                // throws, the draw-annotation group and the remove button stay visible.
                dbisDrawAnnotation.IsVisible = false;
                dbbiAnnotationRemove.IsVisible = false;
                SetAnnotationsSelectable(false);
                // After removal, the mouse returns to area selection, with annotation selection
                // already switched off.
                SetMouseModeAreaSelection();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "RemoveSelectedAnnotation_ItemClick");
            }
        }

        /// <summary>
        /// The navigation handlers have no booklet check; any exception from the move helper skips
        /// the selection change and is reported.
        /// </summary>
        private void MoveFirst_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                this.MoveFirst();
                SetAnnotationsSelectable(false);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "MoveFirst_ItemClick");
            }
        }
        /// <summary>
        /// After moving to the previous item, annotation selection is switched off, just as in the
        /// other move handlers.
        /// </summary>
        private void MovePrevious_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                this.MovePrevious();
                SetAnnotationsSelectable(false);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "MovePrevious_ItemClick");
            }
        }

        /// <summary>
        /// After moving to the next item, annotation selection is switched off, just as in the
        /// other move handlers.
        /// </summary>
        private void MoveNext_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                this.MoveNext();
                SetAnnotationsSelectable(false);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "MoveNext_ItemClick");
            }
        }
        /// <summary>
        /// After moving to the last item, annotation selection is switched off, just as in the
        /// other move handlers.
        /// </summary>
        private void MoveLast_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                this.MoveLast();
                SetAnnotationsSelectable(false);
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "MoveLast_ItemClick");
            }
        }
        /// <summary>
        /// The rotate handlers leave annotation selection unchanged, unlike the navigation
        /// handlers.
        /// </summary>
        private void Rotate90_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                this.Rotate90();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "Rotate90_ItemClick");
            }
        }

        /// <summary>
        /// Delegates to Rotate180 and leaves selection unchanged, in the same way as Rotate90.
        /// </summary>
        private void Rotate180_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                this.Rotate180();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "Rotate180_ItemClick");
            }
        }

        /// <summary>
        /// Delegates to Rotate270 and leaves selection unchanged, in the same way as the other
        /// rotations.
        /// </summary>
        private void Rotate270_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                this.Rotate270();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "Rotate270_ItemClick");
            }
        }

        /// <summary>
        /// The fit handlers only delegate; errors are shown with the handler's name.
        /// </summary>
        private void FitBest_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                this.FitBest();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "FitBest_ItemClick");
            }
        }
        /// <summary>
        /// Delegates to FitHeight with no state change of its own.
        /// </summary>
        private void FitHeight_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                this.FitHeight();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "FitHeight_ItemClick");
            }
        }
        /// <summary>
        /// Delegates to FitWidth with no state change of its own.
        /// </summary>
        private void FitWidth_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                this.FitWidth();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "FitWidth_ItemClick");
            }
        }
        /// <summary>
        /// The zoom handlers only delegate, so any zoom limits are left to the helpers.
        /// </summary>
        private void ZoomOriginal_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                this.ZoomOriginal();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "ZoomOriginal_ItemClick");
            }
        }
        /// <summary>
        /// Delegates to ZoomIn; failures are reported under this handler's name.
        /// </summary>
        private void ZoomIn_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                this.ZoomIn();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "ZoomIn_ItemClick");
            }
        }
        /// <summary>
        /// Delegates to ZoomOut; failures are reported under this handler's name.
        /// </summary>
        private void ZoomOut_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                this.ZoomOut();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorMessage(ex.Message, "ZoomOut_ItemClick");
            }
        }
    }
}
