/*
 * Shows office locations as pins on a map and opens phone or email links from tapped labels. The
 * constructor binds the view model and starts Init, which shows the user's position when location
 * permission is granted and centres the map. OnAppearing loads the view model, adds a pin for each
 * office with a valid location, then either alerts on failure or calls DisplayAlertsIfNeeded. Pin
 * clicks open an office detail page, and segment changes are copied into the view model.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MELRATOR.ViewModels;
using MELRATOR.Models;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace MELRATOR.Views
{
    public partial class ContactUsPage : BasePage
    {
        private readonly ContactUsViewModel viewModel;

        public ContactUsPage(ContactUsViewModel viewModel)
        {
            InitializeComponent();

            // The same instance is the binding context and the field, so the handlers below change
            // the data the XAML is bound to.
            BindingContext = this.viewModel = viewModel;

            Init();
        }

        public ContactUsPage()
            : this(new ContactUsViewModel())
        {
        }

        /// <summary>
        /// Not awaited by the constructor, so the constructor returns before the permission check
        /// finishes.
        /// </summary>
        private async void Init()
        {
            if (await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.LocationWhenInUse) == PermissionStatus.Granted)
            {
                mapView.IsShowingUser = true;
            }
            // Runs whatever the permission result: centres on the default location with a 20-mile
            // radius.
            mapView.MoveToRegion(Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius(new Xamarin.Forms.Maps.Position(Constants.DEFAULT_LOCATION.Latitude, Constants.DEFAULT_LOCATION.Longitude), Xamarin.Forms.Maps.Distance.FromMiles(20)));
        }

        private async void OnOfficeLocationPinClicked(object sender, Controls.OfficeDetailClickedEventArgs e)
        {
            var officeLocation = e.OfficeDetail;
            if (officeLocation == null) return;
            var vm = new OfficeDetailViewModel
            {
                OfficeDetail = officeLocation
            };
            await Navigation.PushAsync(new OfficeDetailPage(vm));
        }

        void SegmentedControl_OnSegmentSelected(object sender, Plugin.Segmented.Event.SegmentSelectEventArgs e)
        {
            var index = ((Plugin.Segmented.Control.SegmentedControl)sender).SelectedSegment;
            viewModel.SelectedSegment = index;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Loading and pin creation only happen while the view model reports it is not loaded.
            if (!viewModel.IsLoaded)
            {
                UserDialogs.Instance.ShowLoading(Resources.LoadingMessage);

                var success = await viewModel.Load();

                // Pins are built from whatever OfficeLocations holds, even when Load reported
                // failure.
                foreach (var officeLocation in viewModel.OfficeLocations)
                {
                    if (officeLocation.HasValidLocation())
                    {
                        var lat = officeLocation.Latitude.Value;
                        var lon = officeLocation.Longitude.Value;

                        var customPin = new Controls.OfficeDetailPin
                        {
                            Address = officeLocation.Address,
                            Label = officeLocation.Name,
                            Position = new Xamarin.Forms.Maps.Position(lat, lon),
                            OfficeDetail = officeLocation
                        };

                        // A click handler is attached here only on platforms other than iOS.
                        if (Xamarin.Forms.Device.RuntimePlatform != Xamarin.Forms.Device.iOS)
                        {
                            // Each lambda captures that iteration's officeLocation, so every pin
                            // opens its own office.
                            customPin.MarkerClicked += (s, e) => OnOfficeLocationPinClicked(s, new Controls.OfficeDetailClickedEventArgs(officeLocation));
                        }

                        mapView.Pins.Add(customPin);
                        // The pin goes into both the map's Pins and its OfficeDetailPins
                        // collections.
                        mapView.OfficeDetailPins.Add(customPin);
                    }
                }

                UserDialogs.Instance.HideLoading();

                if (!success)
                {
                    await DisplayAlert(Resources.ErrorAlertTitle, Resources.ContactUsPageLoadingErrorMessage, Resources.Ok);
                }
                else
                {
                    DisplayAlertsIfNeeded();
                }
            }
        }

        private async void PhoneNumber_Tapped(object sender, EventArgs e)
        {
            var label = (Label)sender;
            // The label text is used unchanged in the URI, and the success result of TryOpenAsync
            // is ignored.
            await Launcher.TryOpenAsync($"tel:{label.Text}");
        }

        private async void Email_Tapped(object sender, EventArgs e)
        {
            var label = (Label)sender;
            await Launcher.TryOpenAsync($"mailto:{label.Text}");
        }
    }
}
