// Stand-in for Xamarin.CommunityToolkit's IAsyncCommand and AsyncCommand (Xamarin.CommunityToolkit.ObjectModel): a command whose work is a Task that callers can await.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.CommunityToolkit.ObjectModel
{
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync();
    }

    public class AsyncCommand : IAsyncCommand
    {
        readonly Func<Task> execute;

        public AsyncCommand(Func<Task> execute)
        {
            this.execute = execute;
        }

        /// <summary>
        /// The command can always run, so this is never raised.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public Task ExecuteAsync() => execute();

        async void ICommand.Execute(object parameter) => await ExecuteAsync();
    }
}
