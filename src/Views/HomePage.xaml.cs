/*
 * Shows the view model's images in a carousel that advances every three seconds. On first
 * appearance it shows a loading dialog while the view model loads, then passes any alert info to
 * the App and displays it. The timer is enabled only while the page is visible and has more than
 * one image. It stops when the user starts interacting with the carousel and restarts when that
 * interaction ends.
 */
using Acr.UserDialogs;
using MELRATOR.ViewModels;
using PanCardView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MELRATOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : BasePage
    {
        HomeViewModel viewModel;
        System.Timers.Timer _autoScrollTimer; 
        public HomePage(HomeViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = this.viewModel = viewModel;
            Init();
        }

        public HomePage()
            : this(new HomeViewModel())
        {
            
        }

        void Init()
        {
            // The interval is in milliseconds, so 3000 gives one advance every three seconds.
            _autoScrollTimer = new System.Timers.Timer(3000);
            _autoScrollTimer.Elapsed += (s,e) =>
            {
                // Elapsed fires on a thread-pool thread, so the carousel change is moved to the UI
                // thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    carouselView.SelectedIndex++;
                });
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Loading runs only until the view model reports IsLoaded, so returning to the page
            // skips the dialog and the reload.
            if (!viewModel.IsLoaded)
            {
                UserDialogs.Instance.ShowLoading(Resources.LoadingMessage);
                var success = await viewModel.Load();
                UserDialogs.Instance.HideLoading();
                if (success && viewModel.AlertInfo != null)
                {
                    (Application.Current as App).AlertInfo = viewModel.AlertInfo;
                    DisplayAlertsIfNeeded();
                }
            }
            // With zero or one image there is nothing to scroll, so both auto-scroll and swiping
            // are turned off.
            _autoScrollTimer.Enabled = viewModel.Images.Count > 1;
            carouselView.IsUserInteractionEnabled = viewModel.Images.Count > 1;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stops ticks while the page is hidden; OnAppearing turns the timer back on.
            _autoScrollTimer.Enabled = false;
        }

        private void DidInteractWithCarousel(CardsView view, PanCardView.EventArgs.UserInteractedEventArgs args)
        {
            switch (args.Status)
            {
                case PanCardView.Enums.UserInteractionStatus.Started:
                    if(_autoScrollTimer != null)
                    {
                        _autoScrollTimer.Stop();
                    }
                    break;
                case PanCardView.Enums.UserInteractionStatus.Ended:
                    if(_autoScrollTimer != null)
                    {
                        _autoScrollTimer.Start();
                    }              
                    break;
            }
        }
    }
}
