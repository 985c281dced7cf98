using Xamarin.Forms;
using MIDALIA.Core.ViewModels;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Models.Actions;
using Xamarin.CommunityToolkit.UI.Views;
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.Resources;
using System.ComponentModel;
using MIDALIA.Forms.Controls;
using System.Runtime.CompilerServices;
using Xamarin.CommunityToolkit.Markup;

namespace MIDALIA.Forms.Views.Actions
{
    public partial class ActionNewPage : ContentPage, IViewResizer
    {
		/// <summary>
		/// Paths are built with nameof, so renaming a view model property updates them, but they
		/// resolve against whatever BindingContext the page gets at runtime.
		/// </summary>
		private readonly Binding userPopup = new Binding(nameof(ActionNewViewModel.IsUserPopupOpen));

		private readonly Binding userPopupClose = new Binding(nameof(ActionNewViewModel.CloseUserPopupCommand));

		private readonly Binding cancelCommand = new Binding(nameof(BaseViewModel.CancelCommand));

		private readonly Binding title = new Binding(nameof(BaseViewModel.Title));

		private readonly Binding comment = new Binding(nameof(ActionNewViewModel.Comment));

		private readonly Binding actionName = new Binding(nameof(ActionNewViewModel.Description));

		private readonly Binding userOnTapped = new Binding(nameof(ActionNewViewModel.OpenUserPopupCommand));

		private readonly Binding resourceItems = new Binding(nameof(ActionNewViewModel.SelectedResourceNames));

		/// <summary>
		/// Binds the same SelectedResourceNames as resourceItems, so both controls always show the
		/// same selection.
		/// </summary>
		private readonly Binding chosenUsers = new Binding(nameof(ActionNewViewModel.SelectedResourceNames));

		private readonly Binding dueDate = new Binding(nameof(ActionNewViewModel.DueDate));

		private readonly Binding dateSubmitCommand = new Binding(nameof(ActionNewViewModel.SubmitDueDateCommand));

		/// <summary>
		/// Also bound to DueDate, the same as dueDate, so the picker and the shown date stay in
		/// step.
		/// </summary>
		private readonly Binding pickerDate = new Binding(nameof(ActionNewViewModel.DueDate));

		/// <summary>
		/// MaxDate caps the selectable due date.
		/// </summary>
		private readonly Binding maxDate = new Binding(nameof(ActionNewViewModel.MaxDate));

		private readonly Binding ultimoSwitchVisible = new Binding(nameof(ActionNewViewModel.IsUltimoSwitchVisible));

		private readonly Binding ultimoSwitchEnabled = new Binding(nameof(ActionNewViewModel.IsUltimoEnabled));

		private readonly Binding tags = new Binding(nameof(ActionNewViewModel.Tags));

		private readonly Binding addMediaCommand = new Binding(nameof(ActionNewViewModel.AddMediaCommand));

		/// <summary>
		/// Dotted path into MediaItem1; a slot with no MediaItem leaves the target at its default
		/// value.
		/// </summary>
		private readonly Binding fileMedia1 = new Binding($"{nameof(ActionNewViewModel.MediaItem1)}.{nameof(MediaItem.IsLocalFile)}");

		private readonly Binding resourcePicture1 = new Binding($"{nameof(ActionNewViewModel.MediaItem1)}.{nameof(MediaItem.PictureUrl)}");

		/// <summary>
		/// Every media slot binds the one AddMediaCommand; adding a slot needs a MediaItemN
		/// property plus matching IsLocalFile, PictureUrl and command bindings.
		/// </summary>
		private readonly Binding addMediaCommand1 = new Binding(nameof(ActionNewViewModel.AddMediaCommand));

		private readonly Binding fileMedia2 = new Binding($"{nameof(ActionNewViewModel.MediaItem2)}.{nameof(MediaItem.IsLocalFile)}");

		private readonly Binding resourcePicture2 = new Binding($"{nameof(ActionNewViewModel.MediaItem2)}.{nameof(MediaItem.PictureUrl)}");

		private readonly Binding addMediaCommand2 = new Binding(nameof(ActionNewViewModel.AddMediaCommand));

		private readonly Binding fileMedia3 = new Binding($"{nameof(ActionNewViewModel.MediaItem3)}.{nameof(MediaItem.IsLocalFile)}");

		private readonly Binding resourcePicture3 = new Binding($"{nameof(ActionNewViewModel.MediaItem3)}.{nameof(MediaItem.PictureUrl)}");

		private readonly Binding addMediaCommand3 = new Binding(nameof(ActionNewViewModel.AddMediaCommand));

		private readonly Binding fileMedia4 = new Binding($"{nameof(ActionNewViewModel.MediaItem4)}.{nameof(MediaItem.IsLocalFile)}");

		private readonly Binding resourcePicture4 = new Binding($"{nameof(ActionNewViewModel.MediaItem4)}.{nameof(MediaItem.PictureUrl)}");

		private readonly Binding addMediaCommand4 = new Binding(nameof(ActionNewViewModel.AddMediaCommand));

		private readonly Binding fileMedia5 = new Binding($"{nameof(ActionNewViewModel.MediaItem5)}.{nameof(MediaItem.IsLocalFile)}");

		private readonly Binding resourcePicture5 = new Binding($"{nameof(ActionNewViewModel.MediaItem5)}.{nameof(MediaItem.PictureUrl)}");
	}
}
