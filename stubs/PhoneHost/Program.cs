// Stand-in for the phone and its Xamarin.Forms platform: no renderer, screen or touch is served
// here, so this console program does the platform's part, loads `new App()`, prints the current page
// as text and takes typed commands (tap N, type N TEXT, menu N.M TEXT, refresh N, quit).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    public static class Program
    {
        public static void Main()
        {
            var phone = new Phone();
            Console.Write(phone.Start());
            string line;
            while ((line = Console.ReadLine()) != null && line != "quit")
            {
                Console.WriteLine("> " + line);
                Console.Write(phone.Do(line));
            }
        }
    }

    /// <summary>
    /// The phone: runs the app on one thread and shows it as text; each call returns what the screen
    /// showed once the app's pending handlers have finished.
    /// </summary>
    public class Phone
    {
        readonly Loop loop = new Loop();
        readonly StringBuilder output = new StringBuilder();
        readonly Dictionary<string, object> views = new Dictionary<string, object>();
        NavigationPage navigation;

        public string Start()
        {
            Device.PlatformServices = new Platform(loop);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>((Platform)Device.PlatformServices);
            DependencyService.RegisterSingleton<IDeserializer>((Platform)Device.PlatformServices);
            MessagingCenter.Unsubscribe<Page, AlertArguments>(typeof(Phone), Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Phone), Page.AlertSignalName, (page, alert) =>
            {
                output.AppendLine($"alert: {alert.Title} | {alert.Message} | {alert.Cancel}");
                // The alert is answered at once with false and only logged, while on a device the
                // DisplayAlert task completes only when the user closes the dialog.
                alert.SetResult(false);
            });
            return Run(() =>
            {
                navigation = (NavigationPage)new EventMgmtApp.App().MainPage;
                navigation.CurrentPage.IsPlatformEnabled = true;
                navigation.Pushed += (sender, e) => e.Page.IsPlatformEnabled = true;
            });
        }

        public string Do(string line)
        {
            string[] words = line.Split(new[] { ' ' }, 3);
            if (words.Length < 2 || !views.TryGetValue(words[1], out object view))
            {
                return "no such command or view: " + line + "\n";
            }
            string text = words.Length > 2 ? words[2] : "";
            return Run(() =>
            {
                switch (words[0])
                {
                    case "tap" when view is Button button:
                        button.SendClicked();
                        break;
                    case "tap" when view is Switch toggle:
                        toggle.IsToggled = !toggle.IsToggled;
                        break;
                    case "tap" when view is Row row:
                        row.List.NotifyRowTapped(row.Group, row.Index, row.Cell);
                        break;
                    case "type" when view is DatePicker picker:
                        picker.Date = DateTime.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                        break;
                    case "type" when view is InputView input:
                        input.Text = text;
                        break;
                    case "menu" when view is Row row:
                        ((IMenuItemController)row.Cell.ContextActions.First(item => item.Text == text)).Activate();
                        break;
                    case "refresh" when view is ListView list:
                        ((IListViewController)list).SendRefreshing();
                        break;
                    default:
                        output.AppendLine("no such command or view: " + line);
                        break;
                }
            });
        }

        string Run(Action action)
        {
            loop.Run(action);
            Page page = navigation.CurrentPage;
            output.AppendLine("== " + page.Title);
            views.Clear();
            int n = 0;
            foreach (View view in Views(((ContentPage)page).Content))
            {
                views[(++n).ToString()] = view;
                output.AppendLine(n + " " + Show(view, n));
            }
            string screen = output.ToString();
            output.Clear();
            return screen;
        }

        static IEnumerable<View> Views(View view)
        {
            if (view is Grid grid)
            {
                return grid.Children.OrderBy(Grid.GetRow).SelectMany(Views);
            }
            return view is Layout<View> layout ? layout.Children.SelectMany(Views) : new[] { view };
        }

        string Show(View view, int n)
        {
            switch (view)
            {
                case Entry entry:
                    return "entry: " + (entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text);
                case SearchBar search:
                    return "search: " + search.Text;
                case Button button:
                    return "button: " + button.Text;
                case Label label:
                    return "label: " + label.Text;
                case Switch toggle:
                    return "switch: " + (toggle.IsToggled ? "on" : "off");
                case DatePicker picker:
                    return "date: " + picker.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                case ListView list:
                    var text = new StringBuilder("list");
                    var groups = (ITemplatedItemsList<Cell>)list.TemplatedItems;
                    for (int g = 0, m = 0; g < groups.Count; g++)
                    {
                        ITemplatedItemsList<Cell> group = groups.GetGroup(g);
                        text.Append($"\n  {((TextCell)group.HeaderContent).Text} [{groups.ShortNames[g]}]");
                        for (int i = 0; i < group.Count; i++)
                        {
                            var cell = (TextCell)group[i];
                            views[$"{n}.{++m}"] = new Row { List = list, Group = g, Index = i, Cell = cell };
                            text.Append($"\n  {n}.{m} {cell.Text} | {cell.Detail}");
                        }
                    }
                    return text.ToString();
                default:
                    return view.GetType().Name;
            }
        }

        class Row
        {
            public ListView List;
            public int Group;
            public int Index;
            public Cell Cell;
        }
    }

    /// <summary>
    /// The UI thread: a single-threaded context that counts the async void handlers under way, so a
    /// command is done when that count is back to zero and the queue is empty.
    /// </summary>
    class Loop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        int operations;

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));
        public override void OperationStarted() => Interlocked.Increment(ref operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        public void Run(Action action)
        {
            SetSynchronizationContext(this);
            Post(_ => action(), null);
            while (operations > 0 || queue.Count > 0)
            {
                queue.Take()();
            }
        }
    }

    /// <summary>
    /// The platform's services that the app reaches; Application.Properties are kept in a file.
    /// </summary>
    class Platform : IPlatformServices, ISystemResourcesProvider, IDeserializer
    {
        static readonly string PropertiesFile = Path.Combine(AppContext.BaseDirectory, "properties.json");
        readonly Loop loop;
        readonly Thread main = Thread.CurrentThread;

        public Platform(Loop loop)
        {
            this.loop = loop;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != main;
        public string RuntimePlatform => "PhoneHost";
        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;
        public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        /// <summary>
        /// Every view measures as an empty SizeRequest here, whereas a device platform measures the
        /// native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        /// <summary>
        /// Application.Properties are read from properties.json in the program's directory, so
        /// saved values outlast the process and carry over to later runs.
        /// </summary>
        public Task<IDictionary<string, object>> DeserializePropertiesAsync() => Task.FromResult(File.Exists(PropertiesFile)
            ? JsonConvert.DeserializeObject<IDictionary<string, object>>(File.ReadAllText(PropertiesFile))
            : new Dictionary<string, object>());

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            File.WriteAllText(PropertiesFile, JsonConvert.SerializeObject(properties));
            return Task.CompletedTask;
        }

        /// <summary>
        /// From here on each service throws NotSupportedException, so Device.StartTimer,
        /// Device.OpenUri, named sizes and named colors fail here but work on a device.
        /// </summary>
        public Ticker CreateTicker() => throw new NotSupportedException();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => throw new NotSupportedException();
        public Color GetNamedColor(string name) => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();
    }
}
