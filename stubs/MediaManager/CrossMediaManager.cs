// Stand-in for Plugin.MediaManager's CrossMediaManager, IMediaManager, IMediaPlayer, IMediaQueue and
// IMediaItem (MediaManager): the shared player; nothing plays on this host: it keeps the media it was
// told to play and whether it plays or was stopped, so that a check can read them.
using System.Threading.Tasks;

namespace MediaManager
{
    public enum MediaPlayerState
    {
        Stopped,
        Playing
    }

    public interface IMediaItem
    {
        string MediaUri { get; }
    }

    public interface IMediaQueue
    {
        IMediaItem Current { get; }
    }

    public interface IMediaPlayer
    {
        Task Stop();
    }

    public interface IMediaManager
    {
        IMediaPlayer MediaPlayer { get; }

        IMediaQueue Queue { get; }

        MediaPlayerState State { get; }

        Task<IMediaItem> Play(string uri);
    }

    public static class CrossMediaManager
    {
        public static IMediaManager Current { get; } = new Player();

        class Player : IMediaManager, IMediaPlayer, IMediaQueue
        {
            public IMediaPlayer MediaPlayer => this;

            public IMediaQueue Queue => this;

            public IMediaItem Current { get; private set; }

            public MediaPlayerState State { get; private set; }

            public Task<IMediaItem> Play(string uri)
            {
                Current = new Item { MediaUri = uri };
                State = MediaPlayerState.Playing;
                return Task.FromResult(Current);
            }

            public Task Stop()
            {
                State = MediaPlayerState.Stopped;
                return Task.CompletedTask;
            }
        }

        class Item : IMediaItem
        {
            public string MediaUri { get; set; }
        }
    }
}
