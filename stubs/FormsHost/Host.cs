// Stand-in for the phone's app head, which is not available here: it plays the platform's part
// for the shared app (start-up, toast, alerts, opening a link and passing the user's taps in) on
// one UI thread. It draws nothing; it prints each screen as text instead.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using MyVTUCSE;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    public static class Host
    {
        static readonly UiThread ui = new UiThread();
        static readonly List<Action> taps = new List<Action>();

        static Host()
        {
            Device.PlatformServices = new PlatformServices();
            Device.Info = new HostDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<Toast, ConsoleToast>();
            MessagingCenter.Subscribe<Page, AlertArguments>(ui, "Xamarin.SendAlert", (page, alert) =>
            {
                Console.WriteLine($"(alert) {alert.Title}: {alert.Message} [{alert.Accept ?? alert.Cancel}]");
                // Every alert is answered at once with no tap: true where it has an accept button,
                // else false. In Xamarin.Forms on a phone, DisplayAlert waits until the user picks
                // a button.
                alert.SetResult(alert.Accept != null);
                PrintScreen();
            });
        }

        public static App App { get; private set; }

        /// <summary>
        /// Creates the app on the UI thread and starts it, as the phone's app head does.
        /// </summary>
        public static void Start()
        {
            Invoke(() =>
            {
                var app = new App();
                foreach (var element in app.Descendants())
                    Enable(element);
                app.DescendantAdded += (sender, e) => Enable(e.Element);
                app.PropertyChanged += (sender, e) =>
                {
                    if (sender == App && e.PropertyName == nameof(Application.MainPage))
                        PrintScreen();
                };
                App = app;
                app.SendStart();
            });
        }

        public static void Invoke(Action action) => ui.Invoke(action);

        public static void WaitIdle() => ui.WaitIdle();

        /// <summary>
        /// Runs one typed command on the UI thread: a number taps that item of the screen, "back"
        /// goes back.
        /// </summary>
        public static void Command(string command) => Invoke(() =>
        {
            if (command == "back")
            {
                if (Detail.Navigation.NavigationStack.Count > 1)
                    Detail.Navigation.PopAsync();
            }
            else if (int.TryParse(command, out var number) && number >= 1 && number <= taps.Count)
                taps[number - 1]();
            else
                Console.WriteLine($"(unknown command) {command}");
            ui.Post(_ => PrintScreen(), null);
        });

        public static void PrintScreen() => Console.WriteLine(Screen());

        /// <summary>
        /// The current page's title, its visible labels and a numbered list of what can be tapped.
        /// </summary>
        public static string Screen()
        {
            taps.Clear();
            var drawer = App.MainPage as MasterDetailPage;
            var page = Detail;
            if (page is NavigationPage navigation)
                page = navigation.CurrentPage;
            var lines = new List<string> { $"== {page.Title} ==" };
            if (drawer != null)
            {
                lines.Add($"-- {drawer.Master.Title} --");
                Walk(drawer.Master, lines);
                lines.Add("--");
            }
            Walk(page, lines);
            return string.Join(Environment.NewLine, lines) + Environment.NewLine;
        }

        /// <summary>
        /// The drawer's Detail, or the main page where there is no drawer.
        /// </summary>
        static Page Detail => App.MainPage is MasterDetailPage drawer ? drawer.Detail : App.MainPage;

        static void Enable(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
        }

        static void Walk(Element element, List<string> lines)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Label label when label.FormattedText != null:
                    lines.Add("  " + label.FormattedText);
                    foreach (var span in label.FormattedText.Spans)
                        foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>())
                            AddTap(lines, span.Text.Trim(), () => tap.SendTapped(label));
                    break;
                case Label label:
                    lines.Add("  " + label.Text);
                    break;
                case ActivityIndicator spinner when spinner.IsRunning:
                    lines.Add("  (spinner)");
                    break;
                case ListView list:
                    for (var i = 0; i < list.TemplatedItems.Count; i++)
                    {
                        var row = i;
                        var cell = list.TemplatedItems[row];
                        var text = cell.Descendants().Select(Describe).Where(t => t != null);
                        AddTap(lines, string.Join(" ", text), () => list.NotifyRowTapped(row, cell));
                    }
                    return;
                case View view:
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                        AddTap(lines, Describe(view), () => tap.SendTapped(view));
                    break;
            }
            foreach (var child in element.LogicalChildren)
                Walk(child, lines);
        }

        static string Describe(Element element) =>
            element is Label label ? label.Text
            : element is Image image && image.Source is FileImageSource file ? file.File
            : null;

        static void AddTap(List<string> lines, string text, Action tap)
        {
            taps.Add(tap);
            lines.Add($"[{taps.Count}] {text}");
        }

        class ConsoleToast : Toast
        {
            public void Show(string message) => Console.WriteLine($"(toast) {message}");
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class HostDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !ui.IsCurrent;
            /// <summary>
            /// Always Light here, whereas a phone reports the theme the device is set to.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => "FormsHost";
            public void BeginInvokeOnMainThread(Action action) => ui.Post(_ => action(), null);
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            /// <summary>
            /// Every named font size is 14 here, whereas the phone platforms give each NamedSize
            /// its own size.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
            public Color GetNamedColor(string name) => Color.Default;
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
            /// <summary>
            /// A link is only printed here; on a phone, Device.OpenUri hands it to another app to
            /// open.
            /// </summary>
            public void OpenUriAction(Uri uri) => Console.WriteLine($"(open link) {uri}");
            public void QuitApplication() => Environment.Exit(0);
            public Ticker CreateTicker() => throw new NotSupportedException();
            public string GetHash(string input) => throw new NotSupportedException();
            public string GetMD5Hash(string input) => throw new NotSupportedException();
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            /// <summary>
            /// Device.StartTimer throws here; on a phone, it runs the callback after each interval
            /// until the callback returns false.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The app's one UI thread: it runs what is posted to it in order, and counts that work and
    /// the app's running async void methods, so that a caller can wait until the app is idle.
    /// </summary>
    public sealed class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly object gate = new object();
        readonly Thread thread;
        int busy;

        public UiThread()
        {
            thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    action();
                    OperationCompleted();
                }
            }) { IsBackground = true };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object state)
        {
            OperationStarted();
            queue.Add(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

        public override void OperationStarted()
        {
            lock (gate)
                busy++;
        }

        public override void OperationCompleted()
        {
            lock (gate)
                if (--busy == 0)
                    Monitor.PulseAll(gate);
        }

        public void Invoke(Action action)
        {
            if (IsCurrent)
            {
                action();
                return;
            }
            var done = new TaskCompletionSource<bool>();
            Post(_ =>
            {
                try
                {
                    action();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }, null);
            done.Task.GetAwaiter().GetResult();
        }

        public void WaitIdle()
        {
            lock (gate)
                while (busy > 0)
                    Monitor.Wait(gate);
        }
    }
}
