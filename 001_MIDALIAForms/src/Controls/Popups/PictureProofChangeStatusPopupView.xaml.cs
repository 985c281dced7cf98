/*
 * Declares a popup view whose content InitializeComponent builds from its XAML. The code here only
 * adds four bindable properties, for the page that opens the popup to set or bind. The three
 * command properties have no default, so each stays null until set, and CanChangePhotos starts
 * false.
 */
using System.Windows.Input;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.Popups
{
    /// <summary>
    /// Asks, when the status of a task with photo proof changes, whether to keep the photos
    /// (KeepButtonCommand) or remove them (RemoveButtonCommand, offered only while
    /// CanChangePhotos); Cancel runs CancelButtonCommand.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PictureProofChangeStatusPopupView : PopupView
    {
        public static readonly BindableProperty CancelButtonCommandProperty = BindableProperty.Create(nameof(CancelButtonCommand), typeof(ICommand), typeof(PictureProofChangeStatusPopupView));

        public static readonly BindableProperty RemoveButtonCommandProperty = BindableProperty.Create(nameof(RemoveButtonCommand), typeof(ICommand), typeof(PictureProofChangeStatusPopupView));

        public static readonly BindableProperty KeepButtonCommandProperty = BindableProperty.Create(nameof(KeepButtonCommand), typeof(ICommand), typeof(PictureProofChangeStatusPopupView));

        public static readonly BindableProperty CanChangePhotosProperty = BindableProperty.Create(nameof(CanChangePhotos), typeof(bool), typeof(PictureProofChangeStatusPopupView), false);

        public PictureProofChangeStatusPopupView()
        {
            // The bindable properties are static and registered once per type, so they exist
            // before this call, and their values may be set before or after it.
            InitializeComponent();
        }

        /// <summary>
        /// Each property reads and writes through its BindableProperty, so bindings and direct sets
        /// share one stored value.
        /// </summary>
        public ICommand CancelButtonCommand
        {
            get => (ICommand)GetValue(CancelButtonCommandProperty);
            set => SetValue(CancelButtonCommandProperty, value);
        }

        public ICommand RemoveButtonCommand
        {
            get => (ICommand)GetValue(RemoveButtonCommandProperty);
            set => SetValue(RemoveButtonCommandProperty, value);
        }

        public ICommand KeepButtonCommand
        {
            get => (ICommand)GetValue(KeepButtonCommandProperty);
            set => SetValue(KeepButtonCommandProperty, value);
        }

        public bool CanChangePhotos
        {
            get => (bool)GetValue(CanChangePhotosProperty);
            set => SetValue(CanChangePhotosProperty, value);
        }
    }
}
