using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using GdPicture14;
using System.IO;
using System.Windows.Threading;
using AutoMapper;
using ePen.Models;
using Point = System.Windows.Point;
using Colors = System.Windows.Media.Colors;

namespace ePen.Views
{
    /// <summary>
    /// Interaction logic for BookletHolderView.xaml
    /// </summary>
    public partial class BookletHolderView : UserControl
    {
        /// <summary>
        /// Values are not contiguous; None, MarkDrawing and Mask sit apart from the drawing tools,
        /// so keep existing numbers when adding members.
        /// </summary>
        private enum Annotations
        {
            FreeHand = 0,
            EmbeddedImageTick = 1,
            EmbeddedImageCross = 2,
            Text = 3,
            Rectangle = 4,
            Highlighter = 5,
            None = 19,
            MarkDrawing = 21,
            Mask = 99
        }

        #region Public Methods

        /// <summary>
        /// Loads the PDF, measures page 1, shows it, loads saved annotations, draws the mask image
        /// onto pages 1 and 2, then registers both pages for navigation and restarts the countdown.
        /// </summary>
        public async Task<bool> LoadBookletImageFileAsync(string filePath)
        {
            int pageToDisplay = 3;
            this.gdvwBooklet.DisplayPage(pageToDisplay);

            //----Starts to Load Booklet File
            gdPDF = new GdPicturePDF();
            GdPictureStatus status = gdPDF.LoadFromFile(filePath, false);
            if (status != GdPictureStatus.OK)
                throw new ApplicationException("Unable to open the file...");

            //---Dynamically extract height and width from a page in pdf
            //---and assign.. Maintains Aspects
            gdPDF.SelectPage(1);
            // Page 1's size is taken as the size for every page when the mask is laid out.
            MaskPageHeight = gdPDF.GetPageHeight();
            MaskPageWidth = gdPDF.GetPageWidth();

            // Annotations and thumbnails are loaded only after the viewer holds the document,
            // since the thumbnail strip reads from the viewer.
            this.gdvwBooklet.DisplayFromGdPicturePDF(gdPDF);
            IsAnnotationLoaded = false;

            //---Loads Booklet Annotatations horizontal viewer with values from system database

            int annotationCount = await LoadAnnotationsAsync(_CurrentBooklet.BookletCode, _CurrentBooklet.SubjectCode, _CurrentBooklet.ValuationTypeCode);

            this.gdtnBookletPages.LoadFromGdViewer(gdvwBooklet);

            //---adds attached mask to both left and right handside of the PDF
            //---This involves adding an image file stream to a dynamically
            //---created pdf.

            string watermarkId;
            using (FileStream maskStream = new FileStream(_maskPath, FileMode.Open))
                watermarkId = gdPDF.AddJpegImageFromStream(maskStream);
            // The mask is sized from page 1's measured size, whatever the viewer's zoom.
            float maskHeight = MaskPageHeight / 2;
            gdPDF.SelectPage(1);


            // Each of pages 1 and 2 gets two copies of the mask, each half the page high, one at
            // the top and one directly below it, so together they cover the page.
            gdPDF.DrawImage(watermarkId, 0, 0, MaskPageWidth, maskHeight);
            gdPDF.DrawImage(watermarkId, 0, maskHeight, MaskPageWidth, maskHeight);
            gdPDF.SelectPage(2);
            gdPDF.DrawImage(watermarkId, 0, 0, MaskPageWidth, maskHeight);
            gdPDF.DrawImage(watermarkId, 0, maskHeight, MaskPageWidth, maskHeight);

            gdPDF.SetFillColor(Globals.ToDrawingColor(Colors.Black));
            gdvwBooklet.Redraw();

            this._CurrentBookletLoadedOn = DateTime.Now;

            //---initializes annotation editor object
            annotationEditor = new AnnotationEditor();

            // The editor is bound to the viewer's annotation manager after the mask is drawn, so
            // it sees the loaded document.
            annotationEditor.InitFromAnnotationManager(gdvwBooklet.GetAnnotationManager());

            //---adds first and second pages details to Page Navigation Table
            AddPageNavigationDetails(GetPageNavigationDetails(1, false, DateTime.Now, DateTime.Now));
            AddPageNavigationDetails(GetPageNavigationDetails(2, false, DateTime.Now, DateTime.Now));

            RefreshThumbBackgroundColor();

            //---initializes booklet countdown control
            this.ResetTimer();

            // Page 3 is shown at the start and again at the end, after the mask and navigation
            // details are in place.
            gdvwBooklet.DisplayPage(pageToDisplay);
            return true;
        }

        #endregion
    }
}
