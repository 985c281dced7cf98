// Stand-in for Mono.Android's runtime, application, context, resources and main looper: the app's
// context with its display density, its assets and the resource files named by the resource class,
// and a main looper whose messages run in time order on a clock the window moves on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }

    /// <summary>
    /// Names the resource class of an assembly: its nested classes (Layout, Id…) hold the ids of the
    /// resource files, Resources/layout/NAME.xml and so on.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) => FullName = fullName;

        public string FullName { get; }
    }

    public static class ResourceIdManager
    {
        /// <summary>
        /// Keeps the ids the resource classes hold: here they are the ids of the files.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.App
{
    public static class Application
    {
        public static Context Context { get; } = new Context();
    }
}

namespace Android.Content
{
    public class Context
    {
        public AssetManager Assets { get; } = new AssetManager();

        public Resources Resources => Resources.System;
    }
}

namespace Android.Content.Res
{
    public class DisplayMetrics
    {
        public float Density { get; set; } = 1;
    }

    /// <summary>
    /// The files in the app's Assets folder.
    /// </summary>
    public class AssetManager
    {
        internal string PathOf(string fileName) => System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", fileName);
    }

    /// <summary>
    /// The display's metrics and the app's resource files: Resources/TYPE/NAME.xml for the id that the
    /// resource class names TYPE.NAME.
    /// </summary>
    public class Resources
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private Dictionary<int, string> names = new Dictionary<int, string>();
        private readonly Dictionary<int, XElement> files = new Dictionary<int, XElement>();

        public static Resources System { get; } = new Resources();

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>
        /// A new drawable from the resource's file: a layer-list of items with ids, or a shape.
        /// </summary>
        internal Drawable GetDrawable(int id)
        {
            if (!files.TryGetValue(id, out var file))
                files[id] = file = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Resources", NameOf(id) + ".xml"));
            return Inflate(file);
        }

        private Drawable Inflate(XElement element) => element.Name.LocalName switch
        {
            "layer-list" => new LayerDrawable(element.Elements("item").Select(item =>
                (IdOf(((string)item.Attribute(AndroidNs + "id")).Replace("@+id/", "id/")), Inflate(item.Elements().First()))).ToArray()),
            "shape" => new GradientDrawable(Color.ParseColor((string)element.Element("solid").Attribute(AndroidNs + "color"))),
            _ => throw new NotFoundException(element.Name.LocalName),
        };

        private string NameOf(int id)
        {
            if (!names.ContainsKey(id))
                names = ReadResourceClasses();
            return names.TryGetValue(id, out var name) ? name : throw new NotFoundException($"Resource ID #0x{id:x}");
        }

        private int IdOf(string name)
        {
            if (!names.ContainsValue(name))
                names = ReadResourceClasses();
            return names.First(pair => pair.Value == name).Key;
        }

        private static Dictionary<int, string> ReadResourceClasses() =>
            (from assembly in AppDomain.CurrentDomain.GetAssemblies()
             from designer in assembly.GetCustomAttributes<ResourceDesignerAttribute>()
             from type in assembly.GetType(designer.FullName).GetNestedTypes()
             from field in type.GetFields(BindingFlags.Public | BindingFlags.Static)
             select (id: (int)field.GetValue(null), name: type.Name.ToLowerInvariant() + "/" + field.Name))
            .ToDictionary(resource => resource.id, resource => resource.name);

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}

namespace Android.OS
{
    /// <summary>
    /// The main thread's message queue. Its clock starts at the time of day and moves only when the
    /// window moves it, so that taps, long presses and delayed messages run in a known order.
    /// </summary>
    public class Looper
    {
        private readonly List<(long Time, Action Action)> queue = new List<(long, Action)>();

        public static Looper MainLooper { get; } = new Looper();

        internal long Now { get; private set; } = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        internal void Post(Action action, long delayMillis)
        {
            lock (queue)
                queue.Insert(queue.FindLastIndex(message => message.Time <= Now + delayMillis) + 1, (Now + delayMillis, action));
        }

        internal void Remove(Action action)
        {
            lock (queue)
                queue.RemoveAll(message => message.Action == action);
        }

        internal bool HasDue
        {
            get
            {
                lock (queue)
                    return queue.Count > 0 && queue[0].Time <= Now;
            }
        }

        /// <summary>
        /// Moves the clock on by the milliseconds, running each message when its time comes.
        /// </summary>
        internal void Advance(long millis)
        {
            var end = Now + millis;
            while (true)
            {
                Action action;
                lock (queue)
                {
                    if (queue.Count == 0 || queue[0].Time > end)
                        break;
                    (Now, action) = (Math.Max(Now, queue[0].Time), queue[0].Action);
                    queue.RemoveAt(0);
                }

                action();
            }

            Now = end;
        }
    }

    public class Handler : Java.Lang.Object
    {
        private readonly Looper looper;

        public Handler(Looper looper) => this.looper = looper;

        public bool Post(Java.Lang.IRunnable runnable)
        {
            looper.Post(runnable.Run, 0);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            looper.Post(action, delayMillis);
            return true;
        }
    }

    public enum BuildVersionCodes
    {
        Q = 29,
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }
}
