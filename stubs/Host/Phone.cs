// Stand-in for the phone: what the Android head project and Xamarin.Forms' platform renderers do
// on a device, done here on a console. It sets up Xamarin.Forms' platform services, runs the
// app's main thread as one loop, keeps the dialogs the app opens until they are answered, and
// hands the app its dialog, fingerprint and permission services. The device itself (location,
// network, storage, what it opens) is Xamarin.Essentials' stand-in, DeviceState.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MELRATOR.Host
{
    /// <summary>A dialog the app opened and is waiting on.</summary>
    public class Dialog
    {
        public string Kind;
        public string Title;
        public string Message;
        public string Accept;
        public string Cancel;
        public TaskCompletionSource<bool> Result;
    }

    public class Phone : SynchronizationContext, IPlatformServices, IUserDialogs, IFingerprint, IPermissions
    {
        static readonly TimeSpan SETTLE_TIME = TimeSpan.FromMilliseconds(150);

        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly Thread _mainThread = Thread.CurrentThread;
        DateTime _lastWork = DateTime.UtcNow;
        Page _visiblePage;

        public List<Dialog> Dialogs { get; } = new List<Dialog>();
        public bool IsLoadingShowing { get; private set; }

        /// <summary>What the phone printed besides the screen: loading, opened links, scripts.</summary>
        public event Action<string> Log;

        public App App { get; private set; }

        /// <summary>
        /// Sets up the platform on the calling thread, which becomes the app's main thread, then
        /// starts the app as the Android head project does.
        /// </summary>
        public static Phone Start(Action<string> log = null)
        {
            var phone = new Phone();
            phone.Log += log;
            SetSynchronizationContext(phone);
            Device.PlatformServices = phone;
            Device.Info = new ScreenInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            UserDialogs.Instance = phone;
            CrossFingerprint.Current = phone;
            CrossPermissions.Current = phone;
            DeviceState.AppVersion = typeof(App).Assembly.GetName().Version.ToString(3);
            DeviceState.Opened += address => phone.Write("opened: " + address);
            MessagingCenter.Subscribe<Page, AlertArguments>(phone, Page.AlertSignalName, (page, args) =>
                phone.Open(new Dialog { Kind = "alert", Title = args.Title, Message = args.Message, Accept = args.Accept, Cancel = args.Cancel, Result = args.Result }));

            phone.App = new App();
            phone.Renderers.Attach(phone.App.MainPage);
            phone.App.SendStart();
            phone.App.MainPage.SendAppearing();
            phone._visiblePage = phone.VisiblePage;
            return phone;
        }

        Phone()
        {
            Renderers = new Renderers(this);
        }

        public Renderers Renderers { get; }

        internal void Write(string line) => Log?.Invoke(line);

        /// <summary>The page the user sees: the current tab, or the top of its navigation stack.</summary>
        public Page VisiblePage
        {
            get
            {
                var page = App.MainPage is TabbedPage tabs ? tabs.CurrentPage : App.MainPage;
                return page is NavigationPage navigation ? navigation.CurrentPage : page;
            }
        }

        #region Main loop

        public override void Post(SendOrPostCallback d, object state) => BeginInvokeOnMainThread(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == _mainThread) d(state);
            else
            {
                using var done = new ManualResetEventSlim();
                BeginInvokeOnMainThread(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
        }

        /// <summary>
        /// Runs the main thread's work until the condition holds or the time is up.
        /// </summary>
        public bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (!condition())
            {
                var left = end - DateTime.UtcNow;
                if (left <= TimeSpan.Zero) return false;
                if (_queue.TryTake(out var work, left < SETTLE_TIME ? left : SETTLE_TIME))
                {
                    _lastWork = DateTime.UtcNow;
                    try { work(); }
                    catch (Exception e) { Write("app error: " + e); }
                    AfterWork();
                }
            }
            return true;
        }

        /// <summary>Idle: nothing queued for a while and no loading dialog on the screen.</summary>
        public bool IsIdle => _queue.Count == 0 && !IsLoadingShowing && DateTime.UtcNow - _lastWork >= SETTLE_TIME;

        public void WaitIdle(TimeSpan? timeout = null) => RunUntil(() => IsIdle, timeout ?? TimeSpan.FromSeconds(30));

        /// <summary>Runs an action on the main thread, then the work it caused until idle.</summary>
        public void Do(Action action)
        {
            BeginInvokeOnMainThread(action);
            WaitIdle();
        }

        /// <summary>The renderers' part after each piece of work: new elements get their renderer,
        /// and a page that became visible appears while the one it replaced disappears.</summary>
        void AfterWork()
        {
            Renderers.Attach(App.MainPage);
            var visible = VisiblePage;
            if (visible != _visiblePage)
            {
                _visiblePage?.SendDisappearing();
                _visiblePage = visible;
                visible.SendAppearing();
            }
        }

        #endregion

        #region Dialogs

        void Open(Dialog dialog)
        {
            Dialogs.Add(dialog);
            dialog.Result.Task.ContinueWith(_ => Dialogs.Remove(dialog), TaskScheduler.FromCurrentSynchronizationContext());
            DialogOpened = true;
        }

        /// <summary>Set when a dialog opens, so the screen is shown again.</summary>
        public bool DialogOpened { get; set; }

        /// <summary>Answers the dialog on top: ok or its first button gives true.</summary>
        public void Answer(string answer)
        {
            var dialog = Dialogs.Last();
            var accepted = dialog.Accept != null && (answer == "ok" || answer == "1");
            BeginInvokeOnMainThread(() => dialog.Result.TrySetResult(accepted));
            WaitIdle();
        }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            IsLoadingShowing = true;
            Write("loading: " + title);
        }

        public void HideLoading() => IsLoadingShowing = false;

        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            var dialog = new ProgressDialog(this, title);
            if (show) dialog.Show();
            return dialog;
        }

        class ProgressDialog : IProgressDialog
        {
            readonly Phone _phone;
            readonly string _title;

            public ProgressDialog(Phone phone, string title)
            {
                _phone = phone;
                _title = title;
            }

            public bool IsShowing { get; private set; }

            public void Show()
            {
                IsShowing = true;
                _phone.ShowLoading(_title);
            }

            public void Hide()
            {
                IsShowing = false;
                _phone.HideLoading();
            }
        }

        public Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null)
        {
            var dialog = new Dialog { Kind = "confirm", Title = config.Title, Message = config.Message, Accept = config.OkText, Cancel = config.CancelText, Result = new TaskCompletionSource<bool>() };
            Open(dialog);
            return dialog.Result.Task;
        }

        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) => Task.FromResult(true);

        public async Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default)
        {
            var dialog = new Dialog { Kind = "fingerprint", Title = authRequestConfig.Title, Message = authRequestConfig.Reason, Accept = "Touch the sensor", Cancel = "Cancel", Result = new TaskCompletionSource<bool>() };
            Open(dialog);
            return new FingerprintAuthenticationResult { Authenticated = await dialog.Result.Task };
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) =>
            Task.FromResult(DeviceState.Location != null ? PermissionStatus.Granted : PermissionStatus.Denied);

        #endregion

        #region IPlatformServices

        public bool IsInvokeRequired => Thread.CurrentThread != _mainThread;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _queue.Add(action);

        public Ticker CreateTicker() => new LoopTicker(this);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 12,
            NamedSize.Large => 22,
            _ => 16,
        };

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<System.IO.Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using var client = new HttpClient();
            return new System.IO.MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new EmptyStore();

        public void OpenUriAction(Uri uri) => Write("opened: " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (!callback()) timer.Dispose();
            }), null, interval, interval);
        }

        public void QuitApplication() => Environment.Exit(0);

        /// <summary>Views measure themselves natively on a phone; here each line of text is one
        /// row of a phone's width.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(widthConstraint, ScreenInfo.Width), 20));

        #endregion

        class LoopTicker : Ticker
        {
            readonly Phone _phone;
            Timer _timer;

            public LoopTicker(Phone phone) => _phone = phone;

            protected override void EnableTimer() =>
                _timer = new Timer(_ => _phone.BeginInvokeOnMainThread(() => SendSignals()), null, 16, 16);

            protected override void DisableTimer() => _timer?.Dispose();
        }

        class ScreenInfo : Xamarin.Forms.Internals.DeviceInfo
        {
            public const double Width = 360, Height = 640;

            public override Size PixelScreenSize => new Size(Width * 2, Height * 2);
            public override Size ScaledScreenSize => new Size(Width, Height);
            public override double ScalingFactor => 2;
        }

        /// <summary>The image cache's store: images are never drawn here, so nothing is cached.</summary>
        class EmptyStore : IIsolatedStorageFile
        {
            public Task CreateDirectoryAsync(string path) => Task.CompletedTask;
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(false);
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(false);
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => throw new System.IO.FileNotFoundException(path);
            public Task<System.IO.Stream> OpenFileAsync(string path, System.IO.FileMode mode, System.IO.FileAccess access) => throw new System.IO.FileNotFoundException(path);
            public Task<System.IO.Stream> OpenFileAsync(string path, System.IO.FileMode mode, System.IO.FileAccess access, System.IO.FileShare share) => throw new System.IO.FileNotFoundException(path);
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
