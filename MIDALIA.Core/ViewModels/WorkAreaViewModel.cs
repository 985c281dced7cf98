/*
 * Loads the user's work areas and the server time, and lets the user pick an area by tap or QR
 * code. Continue stores the pick and the media choice in Settings. A parameter of true means only
 * a running session's area changes, so Continue downloads nothing and pops back. Otherwise it
 * downloads the area's picture if asked and makes home (tablet) or the menu (phone) the root. The
 * app-bar popup opens the profile or logs out.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Extensions;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Areas;
using MIDALIA.Core.ViewModels.Base;
using MIDALIA.Core.ViewModels.Menu;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// Work-area selection: lists the user's areas, picks one by tap or QR code and keeps it.
    /// </summary>
    public class WorkAreaViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        private List<BasicWorkAreaModel> workAreas;
        private BasicWorkAreaModel selectedArea;
        private bool chooseAreaOnly;
        private bool downloadMedia;
        private string networkTime;
        /// <summary>
        /// Set while RefreshAsync runs, so overlapping refreshes return at once.
        /// </summary>
        private bool loading;

        public WorkAreaViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            RefreshCommand = new Command(async () => await RefreshAsync());
            SelectWorkAreaCommand = new Command<BasicWorkAreaModel>(Select);
            ContinueButtonCommand = new Command(async () => await ContinueAsync());
            PopupCommand = new Command(async () => await OpenUserPopupAsync());
            QRButtonCommand = new Command(async () => await ScanAsync());
        }

        public List<BasicWorkAreaModel> WorkAreas
        {
            get => workAreas;
            set
            {
                SetProperty(ref workAreas, value);
                // HasItems depends on the list, so it is raised with it; a null or empty list
                // gives false.
                OnPropertyChanged(nameof(HasItems));
            }
        }

        public bool HasItems => WorkAreas != null && WorkAreas.Any();

        public BasicWorkAreaModel SelectedArea
        {
            get => selectedArea;
            private set
            {
                SetProperty(ref selectedArea, value);
                OnPropertyChanged(nameof(IsAreaSelected));
            }
        }

        public bool IsAreaSelected => SelectedArea != null;

        /// <summary>
        /// True when the page only changes the area of a running session: no media download.
        /// </summary>
        public bool ChooseAreaOnly { get => chooseAreaOnly; set => SetProperty(ref chooseAreaOnly, value); }

        public bool DownloadMedia { get => downloadMedia; set => SetProperty(ref downloadMedia, value); }

        public string NetworkTime
        {
            get => networkTime;
            set
            {
                SetProperty(ref networkTime, value);
                OnPropertyChanged(nameof(NetworkTimeIsVisible));
            }
        }

        public bool NetworkTimeIsVisible => !string.IsNullOrEmpty(NetworkTime);

        public ICommand RefreshCommand { get; }

        public ICommand SelectWorkAreaCommand { get; }

        public ICommand ContinueButtonCommand { get; }

        public ICommand PopupCommand { get; }

        public ICommand QRButtonCommand { get; }

        public override async Task Init(object parameter = null)
        {
            // Only a boxed true counts; null or any other value means a full start.
            ChooseAreaOnly = parameter is true;
            DownloadMedia = Settings.DownloadMedia;
            await RefreshAsync();
            await base.Init(parameter);
        }

        /// <summary>
        /// Loads the areas again, keeping the selection; the pull that the page's refresh view
        /// starts while a load runs joins that load.
        /// </summary>
        private async Task RefreshAsync()
        {
            if (loading)
                return;
            loading = true;
            IsRefreshing = true;
            try
            {
                // The areas are rebuilt on each load, and the selection survives by id. For
                // example, if area 7 was selected and the server still returns id 7, it stays
                // selected; otherwise SelectedArea becomes null.
                WorkAreas = (await api.GetWorkAreasAsync())
                    .Select(a => new BasicWorkAreaModel { Id = a.Id, Name = a.Name, Picture = a.Picture, IsSelected = a.Id == SelectedArea?.Id })
                    .ToList();
                SelectedArea = WorkAreas.FirstOrDefault(a => a.IsSelected);
                // The time is fetched after the areas, so if only this call fails, the new list is
                // kept and the old time stays.
                NetworkTime = (await api.GetNetworkTimeAsync()).ToLocalTime().ToString("HH:mm");
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            finally
            {
                // Reset in finally, so a failed load does not block later refreshes.
                loading = false;
                IsRefreshing = false;
            }
        }

        private void Select(BasicWorkAreaModel area)
        {
            // Marks by reference only the given area as selected.
            foreach (var item in WorkAreas)
                item.IsSelected = item == area;
            SelectedArea = area;
        }

        private async Task ContinueAsync()
        {
            // Needs a selection. IsBusy blocks a second tap while saving and navigation run.
            if (SelectedArea == null || IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Settings are written before the download, so they are kept even when the
                // download fails.
                Settings.WorkAreaId = SelectedArea.Id;
                Settings.WorkAreaName = SelectedArea.Name;
                Settings.DownloadMedia = DownloadMedia;
                // The picture is only downloaded on a full start, with media on, for an area that
                // has a picture.
                if (DownloadMedia && !ChooseAreaOnly && SelectedArea.Picture != null)
                    await api.DownloadMediaAsync(SelectedArea.Picture);
                if (ChooseAreaOnly)
                    await NavigationService.PopAsync();
                else if (Device.Idiom == TargetIdiom.Tablet)
                    await NavigationService.SetRootAsync<HomeViewModel>();
                else
                    await NavigationService.SetRootAsync<MenuViewModel>();
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The user popup of the app bar: who is logged in, their profile, and logging out.
        /// </summary>
        private async Task OpenUserPopupAsync()
        {
            var profile = "EDIT_PROFILE_TITLE".GetValueFromDictionary();
            var logout = "BASE_TEXT_LOGOUT".GetValueFromDictionary();
            // The sheet returns the tapped button's text, so choices are matched against the same
            // localized strings; cancel matches neither.
            var choice = await Application.Current.MainPage.DisplayActionSheet(Settings.FullName, "BASE_TEXT_CANCEL".GetValueFromDictionary(), null, profile, logout);
            if (choice == profile)
                await NavigationService.NavigateToAsync<ProfileViewModel>();
            // After the profile page opens, this check ends the method, since the choice is not
            // logout.
            if (choice != logout)
                return;
            // Logout clears the token and the stored area, then makes login the root.
            Settings.Token = null;
            Settings.WorkAreaId = 0;
            Settings.WorkAreaName = null;
            await NavigationService.SetRootAsync<LoginViewModel>();
        }

        /// <summary>
        /// Selects the area whose id or name the QR code holds.
        /// </summary>
        private async Task ScanAsync()
        {
            var code = (await DependencyService.Get<IQRCodeScanner>().ScanAsync())?.Trim();
            if (code == null)
                return;
            // Matches the id as text exactly or the name ignoring case, and the first match in
            // list order wins. For example, "12" picks id 12, and "hall" picks an area named
            // "Hall".
            var area = WorkAreas?.FirstOrDefault(a => a.Id.ToString() == code || string.Equals(a.Name, code, System.StringComparison.OrdinalIgnoreCase));
            if (area == null)
                await DisplayMessageAsync("AREA_SELECTION_QR_UNKNOWN");
            else
                Select(area);
        }
    }
}
