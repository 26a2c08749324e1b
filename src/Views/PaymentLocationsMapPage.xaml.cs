/*
 * Shows payment locations as pins on a map and lets the user open one in the device's maps app.
 * The constructor starts Init, which turns on the user dot if location permission is already
 * granted and centres the map on a default area. Each time the page appears, OnAppearing loads the
 * shared view model, rebuilds the pins, fits the map to their bounds plus the user's position,
 * then shows at most one alert. On platforms other than iOS, tapping a pin asks for confirmation
 * before OpenPaymentLocationInMaps hands the place to the maps app.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Maps;
using Acr.UserDialogs;
using MELRATOR.ViewModels;
using MELRATOR.Models;
using MELRATOR.Controls;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Essentials;

namespace MELRATOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentLocationsMapPage : BasePage
    {
        /// <summary>
        /// This instance is also handed to PaymentLocationsPage, so the map and the list work on
        /// the same view model.
        /// </summary>
        readonly PaymentLocationsViewModel viewModel;
        /// <summary>
        /// Added to both the latitude and longitude spans in degrees, so pins on the edge of the
        /// bounds are not drawn on the map border.
        /// </summary>
        private const double MAP_PADDING_DEGREES = .05;

        public PaymentLocationsMapPage(PaymentLocationsViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = this.viewModel = viewModel;
            // Init is async void, so the constructor returns at its first await without waiting
            // for the permission check or the region move.
            Init();
        }

        public PaymentLocationsMapPage() : this(new PaymentLocationsViewModel()) { }

        async void Init()
        {
            // Hack to show location
            if (await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.LocationWhenInUse) == PermissionStatus.Granted)
            {
                // Only an existing grant is checked; no permission request is made here.
                mapView.IsShowingUser = true;
            }

            // A 20-mile radius around the default location; OnAppearing replaces this region once
            // it has bounds to show.
            mapView.MoveToRegion(MapSpan.FromCenterAndRadius(
                new Position(Constants.DEFAULT_LOCATION.Latitude, Constants.DEFAULT_LOCATION.Longitude),
                Distance.FromMiles(20)));
        }

        void OnShowPaymentLocationsClicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new PaymentLocationsPage(viewModel));
        }

        /// <summary>
        /// Latitude and Longitude are nullable, so .Value is read only after HasValidLocation
        /// passes; otherwise an error alert is shown instead.
        /// </summary>
        async void OpenPaymentLocationInMaps(PlaceDetail paymentLocation)
        {
            if (paymentLocation.HasValidLocation())
            {
                var options = new MapLaunchOptions
                {
                    Name = paymentLocation.Name ?? Resources.DefaultPaymentLocationName
                };

                var placemark = new Placemark
                {
                    FeatureName = paymentLocation.NameFeeWorkAround ?? Resources.DefaultPaymentLocationName,
                    Thoroughfare = paymentLocation.Address,
                    Location = new Xamarin.Essentials.Location
                    {
                        Latitude = paymentLocation.Latitude.Value,
                        Longitude = paymentLocation.Longitude.Value
                    }
                };

                // iOS is given only the coordinates. Other platforms get the placemark, so the
                // feature name and street go with them.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    await Xamarin.Essentials.Map.OpenAsync(placemark.Location, options);
                }
                else
                {
                    await Xamarin.Essentials.Map.OpenAsync(placemark, options);
                }
            }
            else
            {
                await DisplayAlert(Resources.ErrorAlertTitle, Resources.PaymentLocationMissingGeoCoords, Resources.Ok);
            }
        }

        async void OnFilterClicked(object sender, EventArgs e)
        {
            _ = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
            {
                OkText = Resources.Ok
            });
        }

        /// <summary>
        /// Reached from the pin MarkerClicked handlers set up in OnAppearing; a null PlaceDetail is
        /// ignored.
        /// </summary>
        async void OnPaymentLocationsPinClicked(object sender, PlaceDetailClickedEventArgs e)
        {
            var paymentLocation = e.PlaceDetail;

            if (paymentLocation != null)
            {
                var dialogResult = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
                {
                    OkText = Resources.Ok,
                    CancelText = Resources.Cancel,
                    Title = Resources.OpenInMapsPromptText,
                    Message = paymentLocation.Address
                });

                if (dialogResult)
                {
                    // Not awaited, because OpenPaymentLocationInMaps is async void; any
                    // missing-coordinate alert comes from that method.
                    OpenPaymentLocationInMaps(paymentLocation);
                }
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // On iOS the data is reloaded on every appearance, whatever CanLoad says.
            if (CanLoad || Device.RuntimePlatform == Device.iOS)
            {
                // The loading overlay stays up until the pins and region are done, and it is
                // hidden before any alert is shown.
                UserDialogs.Instance.ShowLoading(Resources.LoadingMessage);
                
                var loadSucceed = await viewModel.Load();

                // The count is taken from every loaded location, including ones without valid
                // coordinates that get no pin.
                locationQuantityLabel.Text = string.Format(Resources.PaymentLocationsPageQuantityLabelText, viewModel.PaymentLocations.Count);
                
                // These start at the user's position when known, so the region covers the user as
                // well as the pins. Without a user location they start at the double extremes and
                // the first valid pin replaces them.
                var latMin = viewModel.UserLocation?.Latitude ?? double.MaxValue;
                var lonMin = viewModel.UserLocation?.Longitude ?? double.MaxValue;
                var latMax = viewModel.UserLocation?.Latitude ?? double.MinValue;
                var lonMax = viewModel.UserLocation?.Longitude ?? double.MinValue;

                // The page reloads on every appearance, so the previous load's pins go first.
                mapView.Pins.Clear();
                foreach (var paymentLocation in viewModel.PaymentLocations)
                {
                    if (paymentLocation.HasValidLocation())
                    {

                        var lat = paymentLocation.Latitude.Value;
                        var lon = paymentLocation.Longitude.Value;
                        if (lat < 0)
                        {
                            var tmp = lat;
                            lat = lon;
                            lon = tmp;
                        }

                        var pin = new Xamarin.Forms.Maps.Pin
                        {
                            Address = paymentLocation.Address,
                            Label = paymentLocation.NameFeeWorkAround,
                            Position = new Position(lat, lon)                 
                        };

                        // No handler is attached on iOS, so tapping a pin there does not reach the
                        // confirm prompt.
                        if (Device.RuntimePlatform != Device.iOS)
                        {
                            // Each loop pass has its own foreach variable, so each pin's handler
                            // opens the location it was made from.
                            pin.MarkerClicked += (object s, PinClickedEventArgs e) =>
                            {
                                OnPaymentLocationsPinClicked(s, new PlaceDetailClickedEventArgs(paymentLocation));
                            };   
                        }

                        mapView.Pins.Add(pin);

                        // The bounds use the same lat and lon values as the pin's position, so the
                        // fitted region matches where the pins are drawn.
                        if (lat < latMin)
                        {
                            latMin = lat;
                        }

                        if (lat > latMax)
                        {
                            latMax = lat;
                        }

                        if (lon < lonMin)
                        {
                            lonMin = lon;
                        }

                        if (lon > lonMax)
                        {
                            lonMax = lon;
                        }
                    }
                }

                var p1 = new Position(latMin, lonMin);
                var p2 = new Position(latMax, lonMax);
                // Example: pins at (40.0, -75.3) and (40.2, -75.0) with no user location give
                // centre (40.1, -75.15) and spans 0.2 + 0.05 = 0.25 and 0.3 + 0.05 = 0.35 degrees.
                var ms = new MapSpan(new Position((p1.Latitude + p2.Latitude)/2, (p1.Longitude + p2.Longitude)/2), (p2.Latitude - p1.Latitude) + MAP_PADDING_DEGREES, (p2.Longitude -p1.Longitude) + MAP_PADDING_DEGREES);
                // With no pin and no user location the bounds are still the double extremes, so
                // the map stays on the default area that Init moved it to.
                if (latMin <= latMax)
                {
                    mapView.MoveToRegion(ms);
                }

                UserDialogs.Instance.HideLoading();
                // Only one alert is shown. A failed load comes first, then the prompt to turn on
                // location services when the default location was used, and otherwise
                // DisplayAlertsIfNeeded.
                if (!loadSucceed)
                {
                    await DisplayAlert(Resources.ErrorAlertTitle, Resources.PaymentLocationsPageLoadingErrorMessage, Resources.Ok);
                }
                else if (viewModel.UsingDefaultLocation)
                {
                    await DisplayAlert(Resources.TurnOnLocationServicesTitle, Resources.TurnOnLocationServicesMessage, Resources.Ok);
                }
                else
                {
                    DisplayAlertsIfNeeded();
                }
            }
        }
    }
}
