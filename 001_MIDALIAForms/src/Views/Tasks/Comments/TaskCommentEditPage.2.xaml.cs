using MIDALIA.Forms.Controls;
using Syncfusion.ListView.XForms;
using Xamarin.Forms.Xaml;
using MIDALIA.Forms.ViewModels;
using MIDALIA.Forms.Components;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views.Tasks.Comments
{
    public partial class TaskCommentEditPage : ContentPage
    {     
        public TaskCommentEditPage()
        {
            InitializeComponent();
            Page.Padding = new Thickness(0, 0, 0, 0);
            // Built in code so each image binds against Page.
            ImagesList.ItemTemplate = CreateImageItemTemplate();
        }

        private DataTemplate CreateImageItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var imageInput = new ImageInput();
                // "." binds the whole media item as the current one.
                imageInput.SetBinding(ImageInput.CurrentMediaItemProperty, new Binding("."));
                // Each item's binding context is its media item, so the command and the editing
                // flag are taken from the page's BindingContext through an explicit source. A
                // plain path would look for them on the media item.
                imageInput.SetBinding(ImageInput.CommandProperty, new Binding("BindingContext.ChangeMediaItemCommand", source: Page));
                imageInput.SetBinding(ImageInput.ShowMediaOverlayProperty, new Binding("BindingContext.EditingEnabled", source: Page));
                return imageInput;
            });
        }
    }
}
