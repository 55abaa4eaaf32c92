// GdPicture14 stand-in: the WPF viewer and thumbnail strip that ePen calls. They render
// nothing: the viewer keeps the document's page count, the current page and an annotation
// manager; an interactive annotation waits for the next click on the viewer, is placed on the
// current page and is reported through AnnotationAddedByUser. Not GdPicture code.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GdPicture14.Annotations;

namespace GdPicture14
{
    public delegate void PageChangedEventHandler(object sender, PageChangedEventArgs e);
    public delegate void AnnotationAddedByUserEventHandler(object sender, AnnotationAddedByUserEventArgs e);
    public delegate void AnnotationSelectedEventHandler(object sender, AnnotationSelectedEventArgs e);

    public class PageChangedEventArgs : EventArgs
    {
        public PageChangedEventArgs(int previousPage, int currentPage)
        {
            PreviousPage = previousPage;
            CurrentPage = currentPage;
        }

        public int PreviousPage { get; }
        public int CurrentPage { get; }
    }

    public class AnnotationAddedByUserEventArgs : EventArgs
    {
        public AnnotationAddedByUserEventArgs(int annotationIdx)
        {
            AnnotationIdx = annotationIdx;
        }

        public int AnnotationIdx { get; }
    }

    public class AnnotationSelectedEventArgs : EventArgs
    {
        public AnnotationSelectedEventArgs(int annotationIdx)
        {
            AnnotationIdx = annotationIdx;
        }

        public int AnnotationIdx { get; }
    }
}

namespace GdPicture14.WPF
{
    public class GdViewer : Control
    {
        private readonly AnnotationManager _annotationManager = new AnnotationManager();
        private Annotation _pendingAnnotation;
        private double _verticalScrollBarPosition;

        public int CurrentPage { get; private set; }
        public int PageCount { get; private set; }
        public ViewerMouseMode MouseMode { get; set; }
        public ViewerZoomMode ZoomMode { get; set; }
        private double Zoom { get; set; } = 1;
        public double MagnifierZoom { get; set; }
        public double MagnifierWidth { get; set; }
        public double MagnifierHeight { get; set; }
        public bool VerticalScrollBarVisible => false;
        private int SelectedAnnotationIdx { get; set; } = -1;
        private GdPictureStatus Status { get; set; } = GdPictureStatus.OK;

        public event PageChangedEventHandler PageChanged;
        public event AnnotationAddedByUserEventHandler AnnotationAddedByUser;
        public event AnnotationSelectedEventHandler AnnotationSelected;

        public GdPictureStatus GetStat() => Status;
        public AnnotationManager GetAnnotationManager() => _annotationManager;

        public GdPictureStatus DisplayFromGdPicturePDF(GdPicturePDF pdf)
        {
            _annotationManager.InitFromPDF(pdf);
            PageCount = pdf.PageCount;
            CurrentPage = 0;
            return DisplayPage(1);
        }

        public GdPictureStatus DisplayFromFile(string filePath)
        {
            var pdf = new GdPicturePDF();
            Status = pdf.LoadFromFile(filePath, false);
            return Status == GdPictureStatus.OK ? DisplayFromGdPicturePDF(pdf) : Status;
        }

        public void CloseDocument()
        {
            _annotationManager.Close();
            PageCount = 0;
            CurrentPage = 0;
        }

        /// <summary>Shows a page of the document and raises PageChanged when the page changes.</summary>
        public GdPictureStatus DisplayPage(int page)
        {
            if (page < 1 || page > PageCount) return Status = GdPictureStatus.InvalidParameter;
            var previousPage = CurrentPage;
            CurrentPage = page;
            _annotationManager.SelectPage(page);
            if (previousPage != page) PageChanged?.Invoke(this, new PageChangedEventArgs(previousPage, page));
            return Status = GdPictureStatus.OK;
        }

        public GdPictureStatus DisplayFirstPage() => DisplayPage(1);
        public GdPictureStatus DisplayPreviousPage() => DisplayPage(CurrentPage - 1);
        public GdPictureStatus DisplayNextPage() => DisplayPage(CurrentPage + 1);
        public GdPictureStatus DisplayLastPage() => DisplayPage(PageCount);

        /// <summary>The annotations below work on the current page.</summary>
        public int GetAnnotationCount()
        {
            _annotationManager.SelectPage(CurrentPage);
            return _annotationManager.GetAnnotationCount();
        }

        public Annotation GetAnnotationFromIdx(int index)
        {
            _annotationManager.SelectPage(CurrentPage);
            return _annotationManager.GetAnnotationFromIdx(index);
        }

        public int GetSelectedAnnotationIdx() => SelectedAnnotationIdx;

        public GdPictureStatus DeleteAnnotation(int index)
        {
            _annotationManager.SelectPage(CurrentPage);
            SelectedAnnotationIdx = -1;
            return Status = _annotationManager.DeleteAnnotation(index);
        }

        /// <summary>
        /// This repaints nothing, unlike the real viewer, which redraws the displayed page.
        /// </summary>
        public void Redraw()
        {
        }

        public double GetVerticalScrollBarPosition() => _verticalScrollBarPosition;
        /// <summary>
        /// The maximum is fixed at zero, so SetVerticalScrollBarPosition stores zero for a position
        /// such as 250, since Min(250, 0) = 0; the real viewer scrolls within the document's
        /// height.
        /// </summary>
        public double GetVerticalScrollBarMaxPosition() => 0;
        public void SetVerticalScrollBarPosition(double position) => _verticalScrollBarPosition = Math.Max(0, Math.Min(position, GetVerticalScrollBarMaxPosition()));

        /// <summary>
        /// Only the status is set and no page is turned, unlike the real RotatePage.
        /// </summary>
        public GdPictureStatus RotatePage(GdPictureRotateFlipType rotation) => Status = PageCount > 0 ? GdPictureStatus.OK : GdPictureStatus.GenericError;
        public void ZoomIN() => Zoom *= 1.25;
        public void ZoomOUT() => Zoom /= 1.25;
        public void ZoomRect() => MouseMode = ViewerMouseMode.MouseModeAreaZooming;

        /// <summary>
        /// Only the text, font name, size, auto-size and fore colour are kept; the font style, back
        /// and border colours, border width and rotation are ignored, though the real viewer
        /// applies them.
        /// </summary>
        public void AddTextAnnotationInteractive(string text, Color foreColor, string fontName, System.Drawing.FontStyle fontStyle, float fontSize, bool autoSize, Color backColor, Color borderColor, float borderWidth, float rotation)
        {
            BeginInteractiveAdd(new AnnotationText { Text = text, FontName = fontName, FontSize = fontSize, AutoSize = autoSize, ForeColor = System.Drawing.Color.FromArgb(foreColor.A, foreColor.R, foreColor.G, foreColor.B) });
        }

        public void AddEmbeddedImageAnnotInteractive(string imagePath, bool linkToImage, Color backColor, float borderWidth, float opacity)
        {
            BeginInteractiveAdd(new AnnotationEmbeddedImage());
        }

        /// <summary>
        /// These three add a plain Annotation and keep none of the colours, widths or caps given,
        /// whereas the real viewer creates the matching freehand, highlighter or rectangle
        /// annotation.
        /// </summary>
        public void AddFreeHandHighlighterAnnotInteractive(Color color, float lineWidth) => BeginInteractiveAdd(new Annotation());
        public void AddFreeHandAnnotInteractive(Color color, float lineWidth, PenLineCap startCap, PenLineCap endCap, float opacity) => BeginInteractiveAdd(new Annotation());
        public void AddRectangleAnnotInteractive(bool fill, bool border, Color fillColor, Color borderColor, float borderWidth, float opacity) => BeginInteractiveAdd(new Annotation());

        public void CancelLastAnnotInteractiveAdd()
        {
            _pendingAnnotation = null;
        }

        private void BeginInteractiveAdd(Annotation annotation)
        {
            Status = PageCount > 0 ? GdPictureStatus.OK : GdPictureStatus.GenericError;
            if (Status == GdPictureStatus.OK) _pendingAnnotation = annotation;
        }

        /// <summary>A click places the pending annotation, or selects the last annotation of the page.</summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            var annotation = _pendingAnnotation;
            _pendingAnnotation = null;
            var position = e.GetPosition(this);
            if (annotation != null)
            {
                // The click point becomes the annotation's top-left in inches at 96 pixels per
                // inch, so a click at 192,96 gives 2,1. Width and height stay zero, whereas the
                // real viewer takes the size from the user's mouse drag.
                annotation.Left = (float)(position.X / 96);
                annotation.Top = (float)(position.Y / 96);
                _annotationManager.SelectPage(CurrentPage);
                _annotationManager.Add(annotation);
                AnnotationAddedByUser?.Invoke(this, new AnnotationAddedByUserEventArgs(_annotationManager.GetAnnotationCount() - 1));
            }
            else if (MouseMode == ViewerMouseMode.MouseModeAreaSelection && GetAnnotationCount() > 0)
            {
                SelectedAnnotationIdx = GetAnnotationCount() - 1;
                AnnotationSelected?.Invoke(this, new AnnotationSelectedEventArgs(SelectedAnnotationIdx));
            }
        }
    }

    /// <summary>One thumbnail per page of a viewer's document, with a background colour each.</summary>
    public class ThumbnailEx : Control
    {
        private readonly List<Color> _backgroundColors = new List<Color>();

        public int ItemCount => _backgroundColors.Count;
        private int SelectedItem { get; set; } = -1;

        public void LoadFromGdViewer(GdViewer viewer)
        {
            ClearAllItems();
            for (int i = 0; i < viewer.PageCount; i++)
                _backgroundColors.Add(Colors.White);
        }

        public void ClearAllItems()
        {
            _backgroundColors.Clear();
            SelectedItem = -1;
        }

        public void SetItemBackgroundColor(int index, Color color)
        {
            if (index >= 0 && index < ItemCount) _backgroundColors[index] = color;
        }

        public void SelectItem(int index)
        {
            if (index >= 0 && index < ItemCount) SelectedItem = index;
        }

        /// <summary>
        /// This scrolls nothing, unlike the real EnsureVisibleItem.
        /// </summary>
        public void EnsureVisibleItem(int index)
        {
        }
    }
}
