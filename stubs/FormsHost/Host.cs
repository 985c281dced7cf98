// Stand-in for the phone platform: installs the platform services, creates the real App on a
// screen of the idiom's size, shows each page it navigates to, answers its alerts and action
// sheets, and tells what a page shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using MIDALIA.Core.Interfaces;
using MIDALIA.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    public static class Host
    {
        private static readonly object Subscriber = new object();

        /// <summary>
        /// The messages of the alerts the app showed, in order.
        /// </summary>
        public static List<string> Alerts { get; } = new List<string>();

        /// <summary>
        /// The buttons the user picks in the next action sheets; with none left, Cancel.
        /// </summary>
        public static Queue<string> ActionSheetAnswers { get; } = new Queue<string>();

        public static Size ScreenSize { get; private set; }

        /// <summary>
        /// Runs the action on the main thread, as the platform runs a user's input.
        /// </summary>
        public static void Run(Action action) => PlatformServices.Main.Send(_ => action(), null);

        public static T Run<T>(Func<T> func)
        {
            T result = default;
            Run(() => { result = func(); });
            return result;
        }

        public static App Start(TargetIdiom idiom) => Run(() =>
        {
            // A phone loads every assembly of the app at start; the XAML resource loader that
            // stylesheets need is found only among loaded assemblies.
            Assembly.Load("Xamarin.Forms.Xaml");
            var services = new PlatformServices();
            Device.PlatformServices = services;
            Device.SetIdiom(idiom);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(services);
            DependencyService.Register<IQRCodeScanner, Camera>();
            DependencyService.Register<IPhotoCamera, Camera>();
            DependencyService.Register<MIDALIA.Core.Interfaces.Utils.ITextMeter, TextMeter>();
            DependencyService.Register<MIDALIA.Core.Interfaces.Utils.IStatusBarService, StatusBar>();
            ScreenSize = idiom == TargetIdiom.Tablet ? new Size(1024, 768) : new Size(400, 800);
            Device.Info = new PlatformServices.Screen();

            MessagingCenter.Unsubscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, alert) =>
            {
                Alerts.Add(alert.Message);
                Console.WriteLine($"alert: {alert.Message}");
                alert.SetResult(true);
            });
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, (page, sheet) =>
                sheet.SetResult(ActionSheetAnswers.Count > 0 ? ActionSheetAnswers.Dequeue() : sheet.Cancel));

            var app = new App();
            Show(app.MainPage);
            app.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Show(app.MainPage);
            };
            return app;
        });

        /// <summary>
        /// The page on top: the current page of a navigation page.
        /// </summary>
        public static Page CurrentPage => Application.Current.MainPage is NavigationPage navigation ? navigation.CurrentPage : Application.Current.MainPage;

        /// <summary>
        /// Waits until the page on top is a TPage, as a user waits for the next page.
        /// </summary>
        public static TPage WaitFor<TPage>(int seconds = 10) where TPage : Page
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!(Run(() => CurrentPage) is TPage) && DateTime.Now < end)
                Thread.Sleep(20);
            var page = Run(() => CurrentPage);
            return page as TPage ?? throw new TimeoutException($"{typeof(TPage).Name} not shown; {page?.GetType().Name} is");
        }

        /// <summary>
        /// The element and the visible elements inside it, in the order they show.
        /// </summary>
        public static IEnumerable<Element> Descendants(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                foreach (var descendant in Descendants(child))
                    yield return descendant;
        }

        /// <summary>
        /// The page's type, then a line for each visible element that shows a text.
        /// </summary>
        public static string Describe(Page page) => Run(() =>
        {
            var lines = new List<string> { page.GetType().Name };
            foreach (var element in Descendants(page is NavigationPage navigation ? navigation.CurrentPage : page))
            {
                var text = element switch
                {
                    Label label => label.Text,
                    Entry entry => string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.IsPassword ? "***" : entry.Text,
                    Button button => button.Text,
                    _ => null,
                };
                if (!string.IsNullOrEmpty(text))
                    lines.Add($"  {element.GetType().Name}: {text}");
            }

            return string.Join(Environment.NewLine, lines);
        });

        /// <summary>
        /// Gives the page and every element in it, now and later, a platform, so that they lay out.
        /// </summary>
        private static void Show(Page page)
        {
            foreach (var element in page.Descendants().Concat(new[] { page }).OfType<IVisualElementController>())
                element.IsPlatformEnabled = true;
            page.DescendantAdded += (sender, e) =>
            {
                if (e.Element is IVisualElementController visual)
                    visual.IsPlatformEnabled = true;
            };
            if (page is NavigationPage navigation)
            {
                Show(navigation.CurrentPage);
                navigation.Pushed += (sender, e) =>
                {
                    var stack = navigation.Navigation.NavigationStack;
                    ((IPageController)stack[stack.Count - 2]).SendDisappearing();
                    Show(e.Page);
                };
                navigation.Popped += (sender, e) =>
                {
                    ((IPageController)e.Page).SendDisappearing();
                    ((IPageController)navigation.CurrentPage).SendAppearing();
                };
            }

            page.Layout(new Rectangle(Point.Zero, ScreenSize));
            ((IPageController)(page is NavigationPage n ? n.CurrentPage : page)).SendAppearing();
        }
    }
}
