/*
 * Gives the page a one-time teardown that disposes its content list and detaches its content; any
 * later Dispose call does nothing.
 */
namespace MIDALIA.Forms.Views.Instructions
{
    using System;

    public partial class InstructionsPage : IDisposable
    {
        /// <summary>
        /// Set at the end of the first teardown, so repeated Dispose calls return early.
        /// </summary>
        private bool _disposedValue;

        public InstructionsPage()
        {
            this.InitializeComponent();
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (this._disposedValue)
            {
                return;
            }

            if (disposing)
            {
                this.contentList.Dispose();

                this.Content = null;
            }

            this._disposedValue = true;
        }
    }
}
