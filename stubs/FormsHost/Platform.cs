// Stand-in for the phone's platform (a Xamarin.Forms platform runs on a device, and none runs or
// is served here): the services Xamarin.Forms asks of a platform, and one UI thread with its
// SynchronizationContext, on which the app's async void handlers resume as they would on a phone.
using System.Collections.Concurrent;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost;

/// <summary>The one UI thread: runs posted work in order and knows when the app is idle.</summary>
public class UiThread
{
    readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue = new();
    readonly Thread thread;
    volatile bool executing;

    public UiThread()
    {
        Context = new UiContext(this);
        thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
        thread.Start();
    }

    public static UiThread Current { get; } = new UiThread();

    /// <summary>The context of the app now running; an app started earlier keeps its own.</summary>
    public UiContext Context { get; private set; }

    /// <summary>Failures of the app's work, as a phone would crash with them.</summary>
    public ConcurrentQueue<Exception> Errors { get; } = new();

    public bool IsUiThread => Thread.CurrentThread == thread;

    /// <summary>Runs after each piece of work, as the platform lays out and shows what changed.</summary>
    public Action AfterWork { get; set; }

    public UiContext NewContext() => Context = new UiContext(this);

    public void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

    public void Send(SendOrPostCallback d, object state)
    {
        if (IsUiThread)
        {
            d(state);
            return;
        }
        using var done = new ManualResetEventSlim();
        Exception error = null;
        Post(_ =>
        {
            try
            {
                d(state);
            }
            catch (Exception e)
            {
                error = e;
            }
            finally
            {
                done.Set();
            }
        }, null);
        done.Wait();
        if (error != null)
        {
            throw error;
        }
    }

    /// <summary>Nothing queued or running, and every async handler still going waits on an alert.</summary>
    public bool IsIdle(int openAlerts) => queue.Count == 0 && !executing && Context.Outstanding <= openAlerts;

    void Loop()
    {
        foreach (var (callback, state) in queue.GetConsumingEnumerable())
        {
            executing = true;
            SynchronizationContext.SetSynchronizationContext(Context);
            try
            {
                callback(state);
                AfterWork?.Invoke();
            }
            catch (Exception e)
            {
                Errors.Enqueue(e);
            }
            finally
            {
                executing = false;
            }
        }
    }
}

/// <summary>The SynchronizationContext of the UI thread, counting the async handlers still going.</summary>
public class UiContext : SynchronizationContext
{
    readonly UiThread ui;
    int outstanding;

    public UiContext(UiThread ui)
    {
        this.ui = ui;
    }

    public int Outstanding => Volatile.Read(ref outstanding);

    public override void Post(SendOrPostCallback d, object state) => ui.Post(d, state);

    public override void Send(SendOrPostCallback d, object state) => ui.Send(d, state);

    public override SynchronizationContext CreateCopy() => this;

    public override void OperationStarted() => Interlocked.Increment(ref outstanding);

    public override void OperationCompleted() => Interlocked.Decrement(ref outstanding);
}

public class PlatformServices : IPlatformServices
{
    static readonly HttpClient Http = new();

    /// <summary>What the platform does with Device.OpenUri: the host prints and fetches it.</summary>
    public static Action<Uri> OpenUri { get; set; }

    public bool IsInvokeRequired => !UiThread.Current.IsUiThread;

    public string RuntimePlatform => Device.Android;

    public OSAppTheme RequestedTheme => OSAppTheme.Light;

    public void BeginInvokeOnMainThread(Action action) => UiThread.Current.Post(_ => action(), null);

    public Ticker CreateTicker() => new HostTicker();

    public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

    public string GetHash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

    public string GetMD5Hash(string input) => GetHash(input);

    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Small => 14,
        NamedSize.Medium => 17,
        NamedSize.Large => 22,
        NamedSize.Header => 20,
        NamedSize.Title => 24,
        NamedSize.Subtitle => 16,
        NamedSize.Caption => 12,
        _ => 14,
    };

    public Color GetNamedColor(string name) => Color.Default;

    public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Http.GetStreamAsync(uri, cancellationToken);

    public IIsolatedStorageFile GetUserStoreForApplication() => new HostStorage();

    public void OpenUriAction(Uri uri) => OpenUri?.Invoke(uri);

    public void StartTimer(TimeSpan interval, Func<bool> callback)
    {
        Timer timer = null;
        timer = new Timer(_ => UiThread.Current.Post(__ =>
        {
            if (!callback())
            {
                timer.Dispose();
            }
        }, null), null, interval, interval);
    }

    public void QuitApplication()
    {
    }

    public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new(new Size(100, 20));
}

public class HostDeviceInfo : DeviceInfo
{
    public override Size PixelScreenSize => new(1080, 1920);

    public override Size ScaledScreenSize => new(360, 640);

    public override double ScalingFactor => 3;
}

public class HostSystemResources : ISystemResourcesProvider
{
    public IResourceDictionary GetSystemResources() => new ResourceDictionary();
}

public class HostTicker : Ticker
{
    Timer timer;

    protected override void EnableTimer() => timer = new Timer(_ => UiThread.Current.Post(__ => SendSignals(), null), null, 16, 16);

    protected override void DisableTimer() => timer?.Dispose();
}

/// <summary>The app's own storage (image caches), in a folder under the temporary folder.</summary>
public class HostStorage : IIsolatedStorageFile
{
    static readonly string Root = Path.Combine(Path.GetTempPath(), "AutoServicio.storage");

    static string Full(string path) => Path.Combine(Root, path);

    public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

    public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

    public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

    public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

    public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

    public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
}
