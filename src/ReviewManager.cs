using System;
using System.Timers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MELRATOR
{
    /// <summary>
    /// Asks the user once to rate the app, after a stretch of idle time, once they have logged in
    /// to My Account.
    /// </summary>
    public class ReviewManager
    {
        private static readonly TimeSpan DEFAULT_IDLE_TIME = TimeSpan.FromSeconds(45);

        private readonly Timer _idleTimer;
        private bool _hasLoggedIn;
        private bool _hasAsked;

        public ReviewManager()
        {
            _idleTimer = new Timer(DEFAULT_IDLE_TIME.TotalMilliseconds) { AutoReset = false };
            // Elapsed comes on a thread-pool thread; the prompt belongs on the main thread.
            _idleTimer.Elapsed += (s, e) => Device.BeginInvokeOnMainThread(PromptForReview);
        }

        /// <summary>
        /// Settable so that tests need not wait the whole idle time.
        /// </summary>
        public TimeSpan IdleTime
        {
            get => TimeSpan.FromMilliseconds(_idleTimer.Interval);
            set => _idleTimer.Interval = value.TotalMilliseconds;
        }

        public void TrackMyAccountLogin()
        {
            _hasLoggedIn = true;
        }

        public void ResetIdleTimer()
        {
            _idleTimer.Stop();
            _idleTimer.Start();
        }

        public void StopIdleTimer()
        {
            _idleTimer.Stop();
        }

        private async void PromptForReview()
        {
            if (!_hasLoggedIn || _hasAsked)
            {
                return;
            }
            _hasAsked = true;

            if (await Application.Current.MainPage.DisplayAlert(Resources.ReviewPromptTitle, Resources.ReviewPromptMessage, Resources.ReviewPromptAccept, Resources.ReviewPromptDecline))
            {
                await Launcher.TryOpenAsync(Constants.APP_STORE_URL);
            }
        }
    }
}
