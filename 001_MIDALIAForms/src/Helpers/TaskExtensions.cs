using System.Threading.Tasks;

namespace MIDALIA.Forms.Helpers
{
    public static class TaskExtensions
    {
        /// <summary>
        /// A task that ends as the given one ends (done, failed or cancelled), through a
        /// TaskCompletionSource whose continuations run asynchronously.
        /// </summary>
        public static Task WithTaskCompletionSource(this Task task)
        {
            var source = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            task.ContinueWith(t =>
            {
                if (t.IsFaulted)
                    source.SetException(t.Exception.InnerExceptions);
                else if (t.IsCanceled)
                    source.SetCanceled();
                else
                    source.SetResult(true);
            }, TaskScheduler.Default);
            return source.Task;
        }
    }
}
