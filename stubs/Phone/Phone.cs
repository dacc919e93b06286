// Stand-in phone: a console host that runs the app in place of Xamarin.Forms' Android and iOS platforms.
// It is no device and no renderer: it draws nothing and loads no web page. It starts App as a platform
// does, lists what the screen shows, and takes a user's commands, one a line, from standard input.
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Binet;
using Binet.Interfaces;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public class Phone : IPlatformServices
    {
        /// <summary>The main thread: one command or main-thread callback runs at a time.</summary>
        public static readonly object Ui = new object();
        static readonly object alerts = new object();
        static readonly string images = Path.Combine(AppContext.BaseDirectory, "Images");

        readonly TextWriter output;
        Page shown;

        public App App { get; private set; }
        public string RuntimePlatform { get; }

        public Phone(string platform, TextWriter output)
        {
            RuntimePlatform = platform;
            this.output = output;
            if (CultureInfo.CurrentUICulture.Equals(CultureInfo.InvariantCulture))
                CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            Device.PlatformServices = this;
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            var devices = new Devices(this);
            DependencyService.RegisterSingleton<IDeleteCache>(devices);
            DependencyService.RegisterSingleton<IFileHelper>(devices);
            if (platform == "Android")
                DependencyService.RegisterSingleton<IAndroidExternalStorageWriter>(devices);
            MessagingCenter.Unsubscribe<Page, AlertArguments>(alerts, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(alerts, Page.AlertSignalName, (page, alert) =>
            {
                Print($"alert: {alert.Title}: {alert.Message}");
                alert.SetResult(true);
            });
        }

        public static void Main(string[] args)
        {
            var phone = new Phone(args.FirstOrDefault() == "iOS" ? "iOS" : "Android", Console.Out);
            phone.Start();
            for (string line; (line = Console.ReadLine()) != null;)
                phone.Do(line);
        }

        public void Start()
        {
            lock (Ui)
            {
                App = new App();
                App.SendStart();
                Show();
            }
        }

        public void Do(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "wait" && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
            {
                Thread.Sleep(TimeSpan.FromSeconds(seconds));
                words = new string[0];
            }
            lock (Ui)
            {
                var page = Shown;
                if (words.Length == 2 && words[0] == "tap")
                    Tap(page, words[1]);
                else if (words.Length == 3 && words[0] == "pick" && int.TryParse(words[2], out var index)
                    && Find(page, words[1]) is Picker picker)
                    picker.SelectedIndex = index;
                else if (words.Length == 2 && words[0] == "go" && Visible(page).OfType<WebView>().FirstOrDefault() is WebView web)
                {
                    var source = new UrlWebViewSource { Url = words[1] };
                    var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, words[1]);
                    web.SendNavigating(navigating);
                    if (!navigating.Cancel)
                        web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, words[1], WebNavigationResult.Success));
                }
                else if (words.Length == 1 && words[0] == "back")
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                        PopupNavigation.Instance.PopAsync();
                    else
                        App.MainPage.SendBackButtonPressed();
                }
                else if (words.Length > 0)
                    Print($"not on the screen or unknown: {line}");
                Show();
            }
        }

        Page Shown => (Page)PopupNavigation.Instance.PopupStack.LastOrDefault() ?? Current;

        Page Current => (App.MainPage as NavigationPage)?.CurrentPage ?? App.MainPage;

        void Tap(Page page, string name)
        {
            switch (Find(page, name))
            {
                case Button button:
                    button.SendClicked();
                    break;
                case MenuItem item:
                    ((IMenuItemController)item).Activate();
                    break;
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        tap.SendTapped(view);
                    break;
                default:
                    Print($"nothing to tap: {name}");
                    break;
            }
        }

        /// <summary>A visible view or toolbar item of the page, by x:Name or by its shown text.</summary>
        static Element Find(Page page, string name) =>
            Visible(page).Concat(page.ToolbarItems).FirstOrDefault(e => NameOf(page, e) == name || TextOf(e) == name);

        static IEnumerable<Element> Visible(Element element)
        {
            if (element is VisualElement view && !view.IsVisible)
                yield break;
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                foreach (var shown in Visible(child))
                    yield return shown;
        }

        static string NameOf(Page page, Element element) => page.GetType()
            .GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
            .FirstOrDefault(f => f.IsDefined(typeof(GeneratedCodeAttribute)) && f.GetValue(page) == element)?.Name;

        static string TextOf(Element element) =>
            element is Label label ? label.Text : element is Button button ? button.Text : (element as MenuItem)?.Text;

        /// <summary>Sends Appearing and Disappearing when the shown page changes, and prints the screen.</summary>
        void Show()
        {
            var platformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled");
            foreach (var page in new[] { App.MainPage, Current }.Concat(PopupNavigation.Instance.PopupStack))
                platformEnabled.SetValue(page, true);
            if (Current != shown)
            {
                shown?.SendDisappearing();
                shown = Current;
                shown.SendAppearing();
            }

            var screen = Shown;
            Print($"[{screen.GetType().Name}, {screen.FlowDirection}]");
            foreach (var item in screen.ToolbarItems)
                Print(Line("toolbar", screen, item, item.Text));
            foreach (var element in Visible(screen))
            {
                var text = element switch
                {
                    Label label => Line("label", screen, label, label.Text),
                    Button button => Line("button", screen, button, button.Text),
                    Picker picker => Line("picker", screen, picker,
                        $"{string.Join(" / ", picker.Items)}; chosen: {picker.SelectedItem}; title: {picker.Title}"),
                    Image image when image.Source is FileImageSource file => Line("image", screen, image, file.File +
                        (File.Exists(Path.Combine(images, file.File)) || File.Exists(Path.Combine(images, file.File + ".png")) ? "" : " (no such image)")),
                    WebView web => Line("web view", screen, web, (web.Source as UrlWebViewSource)?.Url),
                    _ => null
                };
                if (text != null)
                    Print(text);
            }
        }

        static string Line(string kind, Page page, Element element, string text) =>
            $"  {kind}{(NameOf(page, element) is string name ? " " + name : "")}: {text}";

        internal void Print(string line)
        {
            lock (output)
                output.WriteLine(line);
        }

        public bool IsInvokeRequired => false;

        /// <summary>
        /// Always Unspecified here, whatever theme the system uses, where a device reports its
        /// light or dark setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        /// <summary>
        /// Runs the action at once on the calling thread under the Ui lock, unlike a device, which
        /// queues it to the main thread and returns.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action)
        {
            lock (Ui)
                action();
        }

        /// <summary>
        /// Only prints the address, where a device hands it to another app such as the browser.
        /// </summary>
        public void OpenUriAction(Uri uri) => Print($"open {uri.OriginalString}");

        /// <summary>
        /// The callback runs on a thread-pool timer thread without the Ui lock, unlike a device,
        /// which calls back on the main thread.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => { if (!callback()) timer.Dispose(); });
            timer.Change(interval, interval);
        }

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            new double[] { 14, 10, 12, 16, 20, 14, 24, 22, 18, 12 }[(int)size];

        /// <summary>
        /// Always an empty size request, where a device measures the native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

        /// <summary>
        /// These throw where a device would supply a ticker, hashes, named colours, streams,
        /// isolated storage or quitting.
        /// </summary>
        public Ticker CreateTicker() => throw new NotSupportedException();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public Color GetNamedColor(string name) => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
