/*
 * Wraps an SfPdfViewer whose input stream follows PdfFileStream, and adds two swipe recognizers to
 * this view. Each recognizer's command is bound by name to SwipeLeftCommand or SwipeRightCommand,
 * and its parameter is fixed when it is created. A page therefore changes what a swipe does by
 * setting or rebinding the commands, not the gestures.
 */
using System.IO;
using System.Windows.Input;
using Syncfusion.SfPdfViewer.XForms;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// Shows the PDF of PdfFileStream; a swipe left or right runs SwipeLeftCommand or
    /// SwipeRightCommand with "Left" or "Right", as the page's other swipes do.
    /// </summary>
    public class PdfViewerControl : ContentView
    {
        public static readonly BindableProperty PdfFileStreamProperty = BindableProperty.Create(nameof(PdfFileStream), typeof(Stream), typeof(PdfViewerControl));

        public static readonly BindableProperty SwipeLeftCommandProperty = BindableProperty.Create(nameof(SwipeLeftCommand), typeof(ICommand), typeof(PdfViewerControl));

        public static readonly BindableProperty SwipeRightCommandProperty = BindableProperty.Create(nameof(SwipeRightCommand), typeof(ICommand), typeof(PdfViewerControl));

        public PdfViewerControl()
        {
            var viewer = new SfPdfViewer();
            // One-way: each new stream set on PdfFileStream is handed straight to the viewer.
            viewer.SetBinding(SfPdfViewer.InputFileStreamProperty, new Binding(nameof(PdfFileStream), source: this));
            Content = viewer;
            AddSwipe(SwipeDirection.Left, nameof(SwipeLeftCommand));
            AddSwipe(SwipeDirection.Right, nameof(SwipeRightCommand));
        }

        public Stream PdfFileStream
        {
            get => (Stream)GetValue(PdfFileStreamProperty);
            set => SetValue(PdfFileStreamProperty, value);
        }

        public ICommand SwipeLeftCommand
        {
            get => (ICommand)GetValue(SwipeLeftCommandProperty);
            set => SetValue(SwipeLeftCommandProperty, value);
        }

        public ICommand SwipeRightCommand
        {
            get => (ICommand)GetValue(SwipeRightCommandProperty);
            set => SetValue(SwipeRightCommandProperty, value);
        }

        private void AddSwipe(SwipeDirection direction, string command)
        {
            // Enum ToString gives the member name, so the parameter is the text Left or Right.
            // Binding the command, rather than assigning it once, lets it change after
            // construction.
            var swipe = new SwipeGestureRecognizer { Direction = direction, CommandParameter = direction.ToString() };
            swipe.SetBinding(SwipeGestureRecognizer.CommandProperty, new Binding(command, source: this));
            GestureRecognizers.Add(swipe);
        }
    }
}
