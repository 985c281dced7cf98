// Stand-in for Plugin.MediaManager's CrossMediaManager, IMediaManager and IMediaPlayer (MediaManager): the shared player; nothing plays on this host, so Stop has nothing to stop.
using System.Threading.Tasks;

namespace MediaManager
{
    public interface IMediaPlayer
    {
        Task Stop();
    }

    public interface IMediaManager
    {
        IMediaPlayer MediaPlayer { get; }
    }

    public static class CrossMediaManager
    {
        public static IMediaManager Current { get; } = new Player();

        class Player : IMediaManager, IMediaPlayer
        {
            public IMediaPlayer MediaPlayer => this;

            public Task Stop() => Task.CompletedTask;
        }
    }
}
