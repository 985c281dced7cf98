/*
 * Switches the column count of the pullToRefresh control between three and two according to
 * whether the page is wider than tall, and releases that control when the page is disposed. The
 * page stores its last allocated size so that only real size changes reset the span count.
 */
using System;
using MIDALIA.Core.Models;
using MIDALIA.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChecklistTemplatesPage : ContentPage, IDisposable
    {
        /// <summary>
        /// Both start at zero, so any first allocation other than 0 by 0 counts as a change.
        /// </summary>
        private double pageWidth = default;
        private double pageHeight = default;
        public ChecklistTemplatesPage()
        {
            InitializeComponent();
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Layout can report the same size repeatedly, and the stored size skips those calls.
            if (width != pageWidth || height != pageHeight)
            {
                pageWidth = width;
                pageHeight = height;

                // For example, 800 by 480 gives three columns, while a square or portrait size
                // such as 480 by 800 gives two.
                if (width > height)
                {
                  pullToRefresh.SpanCount = 3;
                }
                else
                {
                    pullToRefresh.SpanCount = 2;
                }
              }
        }
        #region IDisposable Support
        private bool _disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Releases allocated resources.
        /// </summary>
        /// <param name="disposing">If set to <c>true</c> releases both managed and unmanaged resources; <c>false</c> releases only unmanaged resources.</param>
        private void Dispose(bool disposing)
        {
            // The flag makes later Dispose calls do nothing, so pullToRefresh is disposed once.
            if (!_disposedValue)
            {
                if (disposing)
                {
                    pullToRefresh.Dispose();
                    // Setting Content to null detaches the view tree from the page after its
                    // control is disposed.
                    Content = null;
                    
                }

                _disposedValue = true;
            }
        }

        /// <summary>
        /// Dispose this instance.
        /// </summary>
        public void Dispose()
        {
            // Dispose(bool) is called only from here, so disposing is always true.
            Dispose(true);
        }
        #endregion
    }
    
}
