/*
 * Shows an outage map centred on a default location and loads outage data through the view model
 * each time the page appears, with a loading dialog shown during the load. After the first
 * successful load, a repeating timer reloads the data in the background. The timer stops when the
 * page disappears and restarts when it reappears. Tapping a section opens its detail page, and two
 * handlers slide the legend out and back.
 */
using System;
using System.Timers;
using Acr.UserDialogs;
using MELRATOR.Controls;
using MELRATOR.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace MELRATOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OutageMapPage : BasePage
    {
        private const int LEGEND_ANIMATION_DURATION = 500;
        private OutageMapViewModel viewModel;

        /// <summary>
        /// Created once, after the first successful load, and kept for the page's lifetime, so
        /// reappearing restarts it rather than adding a second timer.
        /// </summary>
        private Timer _autoRefreshTimer;

        public OutageMapPage(OutageMapViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = this.viewModel = viewModel;

            Init();
        }

        public OutageMapPage() : this(new OutageMapViewModel())
        {
        }

        private void Init()
        {
            NavigationPage.SetBackButtonTitle(this, Resources.Back);

            //Center map on the default location
            mapView.MoveToRegion(MapSpan.FromCenterAndRadius(
                position: new Position(Constants.DEFAULT_LOCATION.Latitude, Constants.DEFAULT_LOCATION.Longitude),
                radius: Distance.FromMiles(20)));
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (_autoRefreshTimer != null)
                if (_autoRefreshTimer.Enabled)
                    _autoRefreshTimer.Stop();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Loads when CanLoad is true, or always on iOS; otherwise only the paused timer is
            // resumed.
            if (CanLoad || Device.RuntimePlatform == Device.iOS)
            {
                UserDialogs.Instance.ShowLoading(Resources.LoadingMessage);
                var LoadSuccessful = await viewModel.Load();
                UserDialogs.Instance.HideLoading();

                // A failed load skips timer creation, so auto refresh waits for a later successful
                // appearance.
                if (LoadSuccessful == false)
                {
                    //Show Error to User
                    await DisplayAlert(Resources.ErrorAlertTitle,
                        Resources.OutageMapPageLoadingErrorMessage, Resources.Ok);
                }
                else
                {
                    DisplayAlertsIfNeeded();

                    //Set auto refresh timer
                    if (_autoRefreshTimer == null)
                    {
                        // OutageTimer is read as minutes, so 5 becomes 300000 ms; the timer
                        // repeats at that interval.
                        _autoRefreshTimer = new Timer(TimeSpan.FromMinutes(viewModel.OutageTimer).TotalMilliseconds);
                        _autoRefreshTimer.Elapsed += async (s, e) => { await viewModel.Load(); };
                        _autoRefreshTimer.Start();
                    }
                }
            }

            //Resume Outage map auto refresh
            if (_autoRefreshTimer?.Enabled == false)
                _autoRefreshTimer.Start();
        }

        #region User Interactions

        private async void OnOutageSectionDetailsSelected(object sender, OutageSectionDetailClickedEventArgs e)
        {
            var viewModel = new OutageMapSectionDetailViewModel(e.OutageSection);
            await Navigation.PushAsync(new OutageMapSectionDetailsPage(viewModel));
        }

        private async void OnCollapseLegendClicked(object sender, EventArgs e)
        {
            //Hide Legend
            await legendGrid.TranslateTo(legendGrid.Width, 0, LEGEND_ANIMATION_DURATION, Easing.CubicOut);
        }

        private async void OnExpandLegendClicked(object sender, EventArgs e)
        {
            //Show Legend
            await legendGrid.TranslateTo(0, 0, LEGEND_ANIMATION_DURATION, Easing.CubicOut);
        }

        #endregion
    }
}
