// Stand-in for Syncfusion's SfPdfViewer and its Toolbar (Syncfusion.SfPdfViewer.XForms): plain Xamarin.Forms views with only the members this app uses.
using System.IO;
using UglyToad.PdfPig;
using Xamarin.Forms;

namespace Syncfusion.SfPdfViewer.XForms
{
    public class Toolbar
    {
        /// <summary>This stand-in draws no toolbar items, so there is none to hide or show.</summary>
        public void SetToolbarItemVisibility(string itemName, bool visible)
        {
        }
    }

    /// <summary>Shows the PDF read from InputFileStream: here, its number of pages.</summary>
    public class SfPdfViewer : ContentView
    {
        public static readonly BindableProperty InputFileStreamProperty =
            BindableProperty.Create(nameof(InputFileStream), typeof(Stream), typeof(SfPdfViewer), default(Stream),
                propertyChanged: (b, o, n) => ((SfPdfViewer)b).Load());

        public static readonly BindableProperty IsToolbarVisibleProperty =
            BindableProperty.Create(nameof(IsToolbarVisible), typeof(bool), typeof(SfPdfViewer), true);

        public static readonly BindableProperty ZoomPercentageProperty =
            BindableProperty.Create(nameof(ZoomPercentage), typeof(double), typeof(SfPdfViewer), 100.0);

        public static readonly BindableProperty MinimumZoomPercentageProperty =
            BindableProperty.Create(nameof(MinimumZoomPercentage), typeof(double), typeof(SfPdfViewer), 100.0);

        public static readonly BindableProperty MaximumZoomPercentageProperty =
            BindableProperty.Create(nameof(MaximumZoomPercentage), typeof(double), typeof(SfPdfViewer), 400.0);

        readonly Label pages;

        public SfPdfViewer()
        {
            pages = new Label { HorizontalTextAlignment = TextAlignment.Center };
            Content = pages;
        }

        public Stream InputFileStream
        {
            get => (Stream)GetValue(InputFileStreamProperty);
            set => SetValue(InputFileStreamProperty, value);
        }

        public bool IsToolbarVisible
        {
            get => (bool)GetValue(IsToolbarVisibleProperty);
            set => SetValue(IsToolbarVisibleProperty, value);
        }

        public double ZoomPercentage
        {
            get => (double)GetValue(ZoomPercentageProperty);
            set => SetValue(ZoomPercentageProperty, value);
        }

        public double MinimumZoomPercentage
        {
            get => (double)GetValue(MinimumZoomPercentageProperty);
            set => SetValue(MinimumZoomPercentageProperty, value);
        }

        public double MaximumZoomPercentage
        {
            get => (double)GetValue(MaximumZoomPercentageProperty);
            set => SetValue(MaximumZoomPercentageProperty, value);
        }

        public Toolbar Toolbar { get; } = new Toolbar();

        /// <summary>The number of pages of the PDF shown; 0 while there is none.</summary>
        public int PageCount { get; private set; }

        /// <summary>Reads the PDF from the stream's current position and puts the position back, so the caller can still use the stream.</summary>
        void Load()
        {
            PageCount = 0;
            var stream = InputFileStream;
            if (stream != null)
            {
                var start = stream.CanSeek ? stream.Position : 0;
                var bytes = new MemoryStream();
                stream.CopyTo(bytes);
                if (stream.CanSeek)
                {
                    stream.Position = start;
                }
                using (var document = PdfDocument.Open(bytes.ToArray()))
                {
                    PageCount = document.NumberOfPages;
                }
            }
            pages.Text = stream == null ? null : $"Pages: {PageCount}";
        }
    }
}
