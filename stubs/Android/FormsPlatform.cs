// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init (the platform services, and the renderers
// and dependencies the app exports), the renderers that host Forms elements in Android views,
// Platform's renderer calls and the colour conversion.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }

        public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals) : base(handler, target, supportedVisuals)
        {
        }
    }

    public static class Forms
    {
        /// <summary>
        /// What an Android app's activity calls first: installs the platform services and registers
        /// the renderers and the dependencies that the app's assemblies export.
        /// </summary>
        public static void Init(Context activity)
        {
            var services = new AndroidPlatformServices();
            Device.PlatformServices = services;
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            var register = typeof(DependencyService).GetMethods().First(method => method.Name == nameof(DependencyService.Register) && method.GetGenericArguments().Length == 1);
            foreach (var dependency in services.GetAssemblies().SelectMany(assembly => assembly.GetCustomAttributesData()).Where(attribute => attribute.AttributeType == typeof(DependencyAttribute)))
                register.MakeGenericMethod((Type)dependency.ConstructorArguments[0].Value).Invoke(null, null);
        }

        private class AndroidPlatformServices : IPlatformServices
        {
            /// <summary>
            /// Always false here, so callers run actions inline, while Xamarin.Forms reports true
            /// off Android's main thread.
            /// </summary>
            public bool IsInvokeRequired => false;

            /// <summary>
            /// Always Light here, while Xamarin.Forms reads the night mode from the Android
            /// configuration.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action, 0);

            /// <summary>
            /// The app's assemblies, all loaded, as Xamarin.Android loads every assembly of the app's
            /// package when it starts.
            /// </summary>
            public Assembly[] GetAssemblies()
            {
                foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                {
                    try
                    {
                        Assembly.Load(AssemblyName.GetAssemblyName(file));
                    }
                    catch (Exception e) when (e is BadImageFormatException || e is FileLoadException || e is FileNotFoundException)
                    {
                    }
                }

                return AppDomain.CurrentDomain.GetAssemblies();
            }

            /// <summary>
            /// Element type and useOldSizes are ignored here, while Xamarin.Forms varies some sizes
            /// by element type.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10,
                NamedSize.Small => 12,
                NamedSize.Large => 22,
                NamedSize.Title => 24,
                _ => 14,
            };

            /// <summary>
            /// A label's text measured as a TextView measures it.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                // A view that is not a Label is measured as empty text at size 14, where
                // Xamarin.Forms measures the view through its renderer.
                var label = view as Label;
                var (width, height) = TextView.MeasureText(label?.Text ?? "", label?.FontSize ?? 14, widthConstraint, false);
                return new SizeRequest(new Size(width, height));
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                void Tick()
                {
                    if (callback())
                        Looper.MainLooper.Post(Tick, (long)interval.TotalMilliseconds);
                }

                Looper.MainLooper.Post(Tick, (long)interval.TotalMilliseconds);
            }

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

            /// <summary>
            /// Every name gives Color.Default here, while Xamarin.Forms resolves Android's named
            /// platform colours.
            /// </summary>
            public Color GetNamedColor(string name) => Color.Default;

            /// <summary>
            /// The ticker, web streams, isolated storage and opening a URI all throw here, while
            /// Xamarin.Forms provides each of them.
            /// </summary>
            public Ticker CreateTicker() => throw new NotSupportedException();

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            public void OpenUriAction(Uri uri) => throw new NotSupportedException();

            public void QuitApplication()
            {
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }

        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    /// <summary>
    /// An Android view that shows a Forms element: it follows the element's property changes.
    /// </summary>
    public abstract class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            if (element != null)
                element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }
    }

    /// <summary>
    /// Shows a Forms element that has no renderer of its own, and the elements in it, which take part in
    /// Forms' measuring as elements with renderers do; the window lists their texts.
    /// </summary>
    public class DefaultRenderer : VisualElementRenderer<View>
    {
        public DefaultRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            if (e.NewElement == null)
                return;
            EnablePlatform(e.NewElement);
            e.NewElement.DescendantAdded += (sender, added) => EnablePlatform(added.Element);
        }

        private static void EnablePlatform(Element element)
        {
            if (element is IVisualElementController visual)
                visual.IsPlatformEnabled = true;
            foreach (var child in ((IElementController)element).LogicalChildren)
                EnablePlatform(child);
        }
    }

    /// <summary>
    /// A renderer whose Android view (Control) fills it.
    /// </summary>
    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            if (Control == null)
            {
                base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
                return;
            }

            Control.Measure(widthMeasureSpec, heightMeasureSpec);
            SetMeasuredDimension(Control.MeasuredWidth, Control.MeasuredHeight);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            if (Control == null)
                return;
            Control.Measure(MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly));
            Control.Layout(0, 0, r - l, b - t);
        }
    }

    public static class Platform
    {
        private static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);

        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value) => bindable.SetValue(RendererProperty, value);

        /// <summary>
        /// The renderer exported for the element's type, or a DefaultRenderer, showing the element.
        /// </summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context) ?? new DefaultRenderer(context);
            renderer.SetElement(element);
            return renderer;
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) =>
            new global::Android.Graphics.Color((byte)(255 * self.R), (byte)(255 * self.G), (byte)(255 * self.B), (byte)(255 * self.A));
    }
}
