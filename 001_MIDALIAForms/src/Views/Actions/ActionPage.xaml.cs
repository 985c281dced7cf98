/*
 * A Xamarin.Forms page that shows an action list, refreshes it each time the page is shown, and
 * disposes it with the page.
 */
using System;
using MIDALIA.Core.ViewModels;
using MIDALIA.Core.Interfaces.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Actions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionPage : ContentPage, IViewResizer, IDisposable
    {
        private bool _disposedValue;

        public ActionPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Places ActionsFilter in its AbsoluteLayout; each call applies the same fixed rectangle.
        /// </summary>
        public void RecalculateViewElementsPositions() { AbsoluteLayout.SetLayoutBounds(ActionsFilter, new Rectangle(113, 0.12, 0.4, 0.35)); }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Refreshes the list items before redrawing the view.
            ActionList.List.RefreshListViewItem();
            ActionList.List.RefreshView();
        }

        public void Dispose() { Dispose(true); }

        private void Dispose(bool disposing)
        {
            // The flag makes later Dispose calls do nothing.
            if (!_disposedValue) {
                if (disposing) {
                    ActionList.Dispose();
                    // Detaches the page's view tree after the list is disposed.
                    Content = null;
                }

                _disposedValue = true;
            }
        }
    }
}
