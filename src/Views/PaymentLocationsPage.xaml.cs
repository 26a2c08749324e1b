/*
 * Lists payment locations and, when one is tapped, offers to open it in the device's maps app. The
 * view model passed in becomes the binding context, and while it reports not loaded, each
 * appearance calls DisplayAlertsIfNeeded. A tap clears the list selection, checks the place has
 * coordinates, asks for confirmation showing its address, then passes the place to the maps
 * launcher. Places without coordinates get an error alert instead.
 */
using System;
using MELRATOR.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MELRATOR.Models;
using Acr.UserDialogs;

namespace MELRATOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentLocationsPage : BasePage
    {
        PaymentLocationsViewModel viewModel;

        public PaymentLocationsPage(PaymentLocationsViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = this.viewModel = viewModel;
            Init();
        }

        /// <summary>
        /// Used when the page is built without a view model; it creates its own and runs the same
        /// setup.
        /// </summary>
        public PaymentLocationsPage() : this(new PaymentLocationsViewModel())
        {

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (! viewModel.IsLoaded)
            {
                DisplayAlertsIfNeeded();
            }
        }
        void Init()
        {
        }

        async void OnPaymentLocationClicked(object sender, SelectedItemChangedEventArgs e)
        {
            // Returns on a null or non-PlaceDetail item, which includes the event raised when the
            // selection is cleared just below.
            if (!(e.SelectedItem is PlaceDetail selectedPaymentLocation))
            {
                return;
            }

            // Clearing the selection lets the same row be tapped again later.
            paymentLocationsListView.SelectedItem = null;
            if (selectedPaymentLocation.HasValidLocation())
            {
                var confirmConfig = new ConfirmConfig
                {
                    OkText = Resources.Ok,
                    CancelText = Resources.Cancel,
                    Title = Resources.OpenInMapsPromptText,
                    Message = selectedPaymentLocation.Address,
                };
                var isConfirmed = await UserDialogs.Instance.ConfirmAsync(confirmConfig);
                if (isConfirmed)
                {
                    OpenPaymentLocationInMaps(selectedPaymentLocation);
                }
            }
            else
            {
                await DisplayAlert(Resources.ErrorAlertTitle, Resources.PaymentLocationMissingGeoCoords, Resources.Ok);
            }
        }

        async void OpenPaymentLocationInMaps(PlaceDetail paymentLocation)
        {
            // The Latitude.Value and Longitude.Value reads below rely on this check passing.
            if (paymentLocation.HasValidLocation())
            {
                var mapOptions = new MapLaunchOptions()
                {
                    Name = paymentLocation.Name ?? Resources.DefaultPaymentLocationName
                };
                var placemark = new Placemark
                {
                    FeatureName = paymentLocation.Name ?? Resources.DefaultPaymentLocationName,
                    Thoroughfare = paymentLocation.Address,
                    Location = new Xamarin.Essentials.Location
                    {
                        Latitude = paymentLocation.Latitude.Value,
                        Longitude = paymentLocation.Longitude.Value,
                    }
                };

                // iOS is given only the coordinates; other platforms get the full placemark with
                // name and address.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    await Map.OpenAsync(placemark.Location, mapOptions);
                }
                else
                {
                    await Map.OpenAsync(placemark, mapOptions);
                }
            }
            else
            {
                await DisplayAlert(Resources.ErrorAlertTitle, Resources.PaymentLocationMissingGeoCoords, Resources.Ok);
            }
        }
    }
}
