using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Core.Extensions;
using MIDALIA.Core.Interfaces;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels.Base
{
    /// <summary>
    /// What every view model shares: title, busy state, navigation back and the page's lifecycle.
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        private string title;
        private bool isBusy;
        private bool isRefreshing;

        protected BaseViewModel(INavigationService navigationService)
        {
            NavigationService = navigationService;
            CancelCommand = new Command(async () => await NavigationService.PopAsync());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected INavigationService NavigationService { get; }

        public string Title { get => title; set => SetProperty(ref title, value); }

        public bool IsBusy { get => isBusy; set => SetProperty(ref isBusy, value); }

        public bool IsRefreshing { get => isRefreshing; set => SetProperty(ref isRefreshing, value); }

        public bool IsInitialized { get; protected set; }

        public ICommand CancelCommand { get; protected set; }

        /// <summary>
        /// Runs once when navigation shows the page, with the parameter navigation was given.
        /// </summary>
        public virtual Task Init(object parameter = null)
        {
            IsInitialized = true;
            return Task.CompletedTask;
        }

        public virtual void OnAppearing(object sender, EventArgs e) { }

        public virtual void OnDisappearing(object sender, EventArgs e) { }

        /// <summary>
        /// Shows the translated message over the current page.
        /// </summary>
        protected static Task DisplayMessageAsync(string key) =>
            Application.Current.MainPage.DisplayAlert(null, key.GetValueFromDictionary(), "BASE_TEXT_OK".GetValueFromDictionary());

        /// <summary>
        /// Runs a load from the server with the refresh indicator on; a lost connection shows its message.
        /// </summary>
        protected async Task LoadFromServerAsync(Func<Task> load)
        {
            IsRefreshing = true;
            try
            {
                await load();
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            OnPropertyChanged(name);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
