// GdPicture14 stand-in: the licence manager, PDF, annotation manager and annotation types that
// ePen calls. It renders nothing: a document is its page count, each page keeps its list of
// annotations, and XMP is read and written as a small XML list of those annotations.
// Not GdPicture code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using GdPicture14.Annotations;

namespace GdPicture14
{
    public enum GdPictureStatus
    {
        OK = 0,
        GenericError = 1,
        InvalidParameter = 2,
        FileNotFound = 3
    }

    public enum ViewerZoomMode
    {
        ZoomMode100,
        ZoomModeFitToViewer,
        ZoomModeHeightViewer,
        ZoomModeWidthViewer
    }

    public enum ViewerMouseMode
    {
        MouseModeDefault,
        MouseModeAreaSelection,
        MouseModePan,
        MouseModeAreaZooming,
        MouseModeMagnifier
    }

    public enum GdPictureRotateFlipType
    {
        GdPictureRotate180FlipNone,
        GdPictureRotate90FlipNone,
        GdPictureRotate270FlipNone
    }

    /// <summary>No key unlocks this stand-in: registration always fails.</summary>
    public class LicenseManager
    {
        public bool RegisterKEY(string key)
        {
            return false;
        }
    }

    /// <summary>A PDF file: its path and page count, with a selected page.</summary>
    public class GdPicturePDF
    {
        private readonly List<string> _images = new List<string>();

        internal string FilePath { get; private set; }
        internal int PageCount { get; private set; }
        internal int SelectedPage { get; private set; }

        public GdPictureStatus LoadFromFile(string filePath, bool loadInMemory)
        {
            if (!File.Exists(filePath)) return GdPictureStatus.FileNotFound;
            // Pages are counted from the raw file text, not parsed, so page objects inside
            // compressed object streams are not seen and such a file fails with GenericError; the
            // real library parses the PDF structure.
            PageCount = CountPages(File.ReadAllText(filePath));
            if (PageCount == 0) return GdPictureStatus.GenericError;
            FilePath = filePath;
            SelectedPage = 1;
            return GdPictureStatus.OK;
        }

        public GdPictureStatus SelectPage(int page)
        {
            if (page < 1 || page > PageCount) return GdPictureStatus.InvalidParameter;
            SelectedPage = page;
            return GdPictureStatus.OK;
        }

        /// <summary>A4 in inches.</summary>
        public float GetPageWidth() => 8.27f;
        /// <summary>
        /// Both sizes are fixed for every page, whereas the real GetPageWidth and GetPageHeight
        /// report the selected page's own size.
        /// </summary>
        public float GetPageHeight() => 11.69f;

        public string AddJpegImageFromStream(Stream stream)
        {
            stream.Dispose();
            _images.Add("Image" + (_images.Count + 1));
            return _images.Last();
        }

        /// <summary>
        /// Only the image name is checked and nothing is drawn, whereas the real DrawImage paints
        /// the image onto the selected page.
        /// </summary>
        public GdPictureStatus DrawImage(string imageName, float x, float y, float width, float height)
        {
            return _images.Contains(imageName) ? GdPictureStatus.OK : GdPictureStatus.InvalidParameter;
        }

        /// <summary>
        /// The colour is ignored here, whereas the real SetFillColor sets the fill colour used by
        /// later drawing.
        /// </summary>
        public GdPictureStatus SetFillColor(System.Drawing.Color color)
        {
            return GdPictureStatus.OK;
        }

        /// <summary>Counts the page objects ("/Type /Page", not "/Pages") of a PDF's text.</summary>
        internal static int CountPages(string pdfText)
        {
            return Regex.Matches(pdfText, @"/Type\s*/Page(?![a-zA-Z])").Count;
        }
    }

    /// <summary>The annotations of a document, page by page, on a selected page.</summary>
    public class AnnotationManager : IDisposable
    {
        private readonly Dictionary<int, List<Annotation>> _pages = new Dictionary<int, List<Annotation>>();
        private string _filePath;

        public int PageCount { get; private set; }
        private int SelectedPage { get; set; }
        private List<Annotation> Current => _pages.TryGetValue(SelectedPage, out var list) ? list : (_pages[SelectedPage] = new List<Annotation>());

        public GdPictureStatus InitFromFile(string filePath)
        {
            var pdf = new GdPicturePDF();
            var status = pdf.LoadFromFile(filePath, false);
            if (status == GdPictureStatus.OK) InitFromPDF(pdf);
            return status;
        }

        internal void InitFromPDF(GdPicturePDF pdf)
        {
            _pages.Clear();
            _filePath = pdf.FilePath;
            PageCount = pdf.PageCount;
            SelectedPage = 1;
        }

        public GdPictureStatus SelectPage(int page)
        {
            if (page < 1 || page > PageCount) return GdPictureStatus.InvalidParameter;
            SelectedPage = page;
            return GdPictureStatus.OK;
        }

        public int GetAnnotationCount() => Current.Count;
        public Annotation GetAnnotationFromIdx(int index) => index >= 0 && index < Current.Count ? Current[index] : null;

        public GdPictureStatus DeleteAnnotation(int index)
        {
            if (index < 0 || index >= Current.Count) return GdPictureStatus.InvalidParameter;
            Current.RemoveAt(index);
            return GdPictureStatus.OK;
        }

        internal void Add(Annotation annotation) => Current.Add(annotation);

        public AnnotationText AddTextAnnot(float left, float top, float width, float height, string text)
        {
            var annotation = new AnnotationText { Left = left, Top = top, Width = width, Height = height, Text = text };
            Current.Add(annotation);
            return annotation;
        }

        /// <summary>
        /// Nothing is committed here, whereas the real method stores the manager's annotations into
        /// the selected page.
        /// </summary>
        public GdPictureStatus SaveAnnotationsToPage() => GdPictureStatus.OK;

        /// <summary>Burning draws nothing here; the page's annotations stay as they are.</summary>
        public GdPictureStatus BurnAnnotationsToPage(bool includeAll) => GdPictureStatus.OK;

        /// <summary>Writes the selected page's annotations as XML.</summary>
        public GdPictureStatus SaveAnnotationsToXMP(Stream stream)
        {
            new XElement("annotations", Current.Select(a => a.ToXml())).Save(stream);
            return GdPictureStatus.OK;
        }

        /// <summary>Adds the annotations written by SaveAnnotationsToXMP to the selected page.</summary>
        public GdPictureStatus LoadAnnotationsFromXMP(Stream stream)
        {
            try
            {
                Current.AddRange(XElement.Load(stream).Elements().Select(Annotation.FromXml));
                return GdPictureStatus.OK;
            }
            catch (System.Xml.XmlException)
            {
                return GdPictureStatus.InvalidParameter;
            }
        }

        /// <summary>The stand-in draws nothing, so the saved PDF is the loaded one.</summary>
        public GdPictureStatus SaveDocumentToPDF(string filePath)
        {
            if (_filePath == null) return GdPictureStatus.GenericError;
            File.Copy(_filePath, filePath, true);
            return GdPictureStatus.OK;
        }

        public void Close()
        {
            _pages.Clear();
            _filePath = null;
            PageCount = 0;
        }

        public void Dispose()
        {
            Close();
        }
    }

    public class AnnotationEditor
    {
        private AnnotationManager Manager { get; set; }

        public void InitFromAnnotationManager(AnnotationManager manager)
        {
            Manager = manager;
        }
    }
}

namespace GdPicture14.Annotations
{
    public class Annotation
    {
        public string Tag { get; set; }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public bool CanSelect { get; set; } = true;
        public bool CanDelete { get; set; } = true;
        public bool CanEdit { get; set; } = true;
        public bool CanMove { get; set; } = true;
        public bool CanRotate { get; set; } = true;

        internal virtual XElement ToXml()
        {
            return new XElement(GetType().Name, new XAttribute("Tag", Tag ?? string.Empty),
                new XAttribute("Left", Left), new XAttribute("Top", Top), new XAttribute("Width", Width), new XAttribute("Height", Height));
        }

        internal static Annotation FromXml(XElement element)
        {
            Annotation annotation = element.Name.LocalName == nameof(AnnotationText) ? new AnnotationText { Text = (string)element.Attribute("Text") }
                : element.Name.LocalName == nameof(AnnotationEmbeddedImage) ? new AnnotationEmbeddedImage()
                : new Annotation();
            annotation.Tag = (string)element.Attribute("Tag");
            annotation.Left = (float)element.Attribute("Left");
            annotation.Top = (float)element.Attribute("Top");
            annotation.Width = (float)element.Attribute("Width");
            annotation.Height = (float)element.Attribute("Height");
            return annotation;
        }
    }

    public class AnnotationText : Annotation
    {
        public string Text { get; set; }
        public string FontName { get; set; }
        public System.Drawing.Color ForeColor { get; set; }
        public float FontSize { get; set; }
        public bool AutoSize { get; set; }
        public bool CanEditText { get; set; } = true;

        internal override XElement ToXml()
        {
            var element = base.ToXml();
            element.Add(new XAttribute("Text", Text ?? string.Empty));
            return element;
        }
    }

    public class AnnotationEmbeddedImage : Annotation
    {
    }
}
