using System.Windows.Input;
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Classes;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views.Actions;

public partial class ActionNewPage : ContentPage, IViewResizer
{
    /// <summary>
    /// Does nothing when the view model or MediaItem5 is null, so the written value is dropped
    /// rather than throwing.
    /// </summary>
    private static void SetValue_MediaItem5_PictureUrl(ActionNewViewModel viewmodel, string value)
    {
        var mediaItem = viewmodel?.MediaItem5;
        if (mediaItem != null) mediaItem.PictureUrl = value;
        return;
    }

    private static object GetValue_MediaItem5_PictureUrl(ActionNewViewModel viewmodel)
    {
        return viewmodel;
    }

    private static object GetValue_MediaItem5(ActionNewViewModel viewmodel)
    {
        return viewmodel.MediaItem5;
    }

    /// <summary>
    /// The "is" check fails only for null, so success is false only when no view model is present.
    /// </summary>
    private static (ICommand value, bool success) GetValue_AddMediaCommand(ActionNewViewModel viewmodel)
    {
        if (viewmodel is ActionNewViewModel) return (((ActionNewViewModel)viewmodel).AddMediaCommand, true);
        return (default(ICommand), false);
    }

    private static object GetValue_AddMediaCommand_viewModel(ActionNewViewModel viewmodel)
    {
        return viewmodel;
    }

    /// <summary>
    /// Success is false when MediaItem6 is absent, so a caller can tell a missing item apart from a
    /// real false.
    /// </summary>
    private static (bool value, bool success) GetValue_MediaItem6_IsLocalFile(ActionNewViewModel viewmodel)
    {
        if (viewmodel?.MediaItem6 is object) return (((ActionNewViewModel)viewmodel)?.MediaItem6?.IsLocalFile ?? default(bool), true);
        return (default(bool), false);
    }

    private static void SetValue_MediaItem6_IsLocalFile(ActionNewViewModel viewmodel, bool value)
    {
        var mediaItem = viewmodel?.MediaItem6;
        if (mediaItem != null) mediaItem.IsLocalFile = value;
        return;
    }

    private static object GetValue_MediaItem6_IsLocalFile_viewmodel(ActionNewViewModel viewmodel)
    {
        return viewmodel;
    }

    /// <summary>
    /// No null check here, so the caller must pass a non-null view model.
    /// </summary>
    private static object GetValue_MediaItem6(ActionNewViewModel viewmodel)
    {
        return viewmodel.MediaItem6;
    }

    private static (string value, bool success) GetValue_MediaItem6_PictureUrl(ActionNewViewModel viewmodel)
    {
        if (viewmodel?.MediaItem6 is object) return (((ActionNewViewModel)viewmodel)?.MediaItem6?.PictureUrl ?? default(string), true);
        return (default(string), false);
    }

    private static void SetValue_MediaItem6_PictureUrl(ActionNewViewModel viewmodel, string value)
    {
        var mediaItem = viewmodel?.MediaItem6;
        if (mediaItem != null) mediaItem.PictureUrl = value;
        return;
    }

    private static object GetValue_MediaItem6_PictureUrl_viewmodel(ActionNewViewModel viewmodel)
    {
        return viewmodel;
    }

    private static object GetValue_MediaItem6_viewmodel(ActionNewViewModel viewmodel)
    {
        return viewmodel.MediaItem6;
    }

    private static (ICommand value, bool success) GetValue_CancelCommand(ActionNewViewModel viewmodel)
    {
        if (viewmodel is ActionNewViewModel) return (((ActionNewViewModel)viewmodel).CancelCommand, true);
        return (default(ICommand), false);
    }

    /// <summary>
    /// Does nothing on a null view model.
    /// </summary>
    private static void SetValue_CancelCommand(ActionNewViewModel viewmodel, ICommand value)
    {
        if (viewmodel is ActionNewViewModel)
        {
            ((ActionNewViewModel)viewmodel).CancelCommand = value;
            return;
        }
    }

    private static object GetValue_CancelCommand_viewModel(ActionNewViewModel viewmodel)
    {
        return viewmodel;
    }

    private static (IAsyncCommand value, bool success) GetValue_SubmitCommand(ActionNewViewModel viewmodel)
    {
        if (viewmodel is ActionNewViewModel) return (viewmodel.SubmitCommand, true);
        return (default(IAsyncCommand), false);
    }

    private static object GetValue_SubmitCommand_viewModel(ActionNewViewModel viewmodel)
    {
        return viewmodel;
    }

    private static (bool value, bool success) GetValue_IsBusy(ActionNewViewModel viewmodel)
    {
        if (viewmodel is ActionNewViewModel) return (viewmodel.IsBusy, true);
        return (default(bool), false);
    }

    private static void SetValue_IsBusy(ActionNewViewModel viewmodel, bool value)
    {
        if (viewmodel is ActionNewViewModel)
        {
            ((ActionNewViewModel)viewmodel).IsBusy = value;
            return;
        }
    }

    private static object GetValue_IsBusy_viewmodel(ActionNewViewModel viewmodel)
    {
        return viewmodel;
    }

    /// <summary>
    /// Builds the header in code. Root may be null, which the font lookup below allows for.
    /// </summary>
    private sealed class AddResourcesHeaderTemplate
    {
        internal object[] parentValues;
        internal ActionNewPage root;

        public AddResourcesHeaderTemplate()
        {
        }

        internal object LoadDataTemplate()
        {
            // Thickness order is left, top, right, bottom: 20 on each side, 8 above, none below.
            var layout = new StackLayout
            {
                Padding = new Thickness(20, 8, 20, 0)
            };

            // The resource key is passed through for translation, not shown as text.
            var title = new TranslateExtension { Text = "CREATE_ACTION_SCREEN_ADD_RESOURCES_BUTTON_TITLE" };

            var label = new Label
            {
                Text = (string)title.ProvideValue(null),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start
            };

            // Page resources take priority over application resources. A failed TryGetValue resets
            // its out value, so fontFamily ends up null when neither scope has the key. The label
            // then keeps its default font.
            object fontFamily = null;
            if (root == null || !root.Resources.TryGetValue("RobotoRegular", out fontFamily))
                Application.Current?.Resources.TryGetValue("RobotoRegular", out fontFamily);
            label.FontFamily = fontFamily as string;

            layout.Children.Add(label);
            return layout;
        }
    }

    private sealed partial class ResourceItemTemplate
    {
        internal object[] parentValues;
        internal ActionNewPage root;

        public ResourceItemTemplate()
        {
        }
    }
}
