// Stand-in for the phone platform's services under Xamarin.Forms: runs the app's work on the main
// thread, measures text by its length, fires timers there, records opened links and keeps the
// app's files in a temporary folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    public class PlatformServices : IPlatformServices, ISystemResourcesProvider
    {
        public static List<Uri> OpenedUris { get; } = new List<Uri>();

        public static MainThread Main { get; } = new MainThread();

        public bool IsInvokeRequired => !Main.IsCurrent;

        /// <summary>
        /// Always Light here; on a device Xamarin.Forms reports the system's light or dark setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => Main.Post(_ => action(), null);

        public Ticker CreateTicker() => new HostTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 12,
            NamedSize.Large => 22,
            NamedSize.Title => 24,
            _ => 16,
        };

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            await new HttpClient().GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new Store();

        public void OpenUriAction(Uri uri)
        {
            // Only recorded and printed; the platform hands the link to the device to open.
            OpenedUris.Add(uri);
            Console.WriteLine($"open {uri}");
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Main.Post(__ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null), null, interval, interval);
        }

        public void QuitApplication() { }

        /// <summary>
        /// Text takes 0.6 of its font size a character, on one line.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            var text = view switch { Label l => l.Text, Entry e => e.Text ?? e.Placeholder, Button b => b.Text, _ => null } ?? "";
            var fontSize = view switch { Label l => l.FontSize, Entry e => e.FontSize, Button b => b.FontSize, _ => 14 };
            // Unlike native measuring, views other than Label, Entry and Button get zero width,
            // and the height is 1.4 times the font size, never wrapped.
            var size = new Size(Math.Min(widthConstraint, text.Length * fontSize * 0.6), fontSize * 1.4);
            return new SizeRequest(size, size);
        }

        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        /// <summary>
        /// The app's own files, in a folder of the temporary directory (UriImageSource keeps its
        /// image cache there).
        /// </summary>
        private class Store : IIsolatedStorageFile
        {
            private static string Full(string path) => Path.Combine(Path.GetTempPath(), "MIDALIA.Forms", path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult<DateTimeOffset>(File.GetLastWriteTimeUtc(Full(path)));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        /// <summary>
        /// The screen, at a scale of 1: what layouts ask of the device, as popups' absolute layouts do.
        /// </summary>
        public class Screen : DeviceInfo
        {
            public override Size PixelScreenSize => Host.ScreenSize;

            public override Size ScaledScreenSize => Host.ScreenSize;

            public override double ScalingFactor => 1;
        }

        private class HostTicker : Ticker
        {
            private Timer timer;

            /// <summary>
            /// Ticks come from a 16 ms timer posted to the main thread, not from the display's
            /// frames as on Android.
            /// </summary>
            protected override void EnableTimer() => timer = new Timer(_ => Main.Post(__ => SendSignals(), null), null, 0, 16);

            protected override void DisableTimer() => timer?.Dispose();
        }
    }
}
