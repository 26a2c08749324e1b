/*
 * Shows an office's details, bound to an OfficeDetailViewModel, and turns taps on the phone number
 * and address into a dialer or map launch. When the page appears and the view model is not yet
 * loaded, it may call DisplayAlertsIfNeeded. An address tap asks for confirmation, then passes the
 * office to OpenOfficeLocationInMaps, which checks the coordinates again before opening maps.
 */
using System;
using Acr.UserDialogs;
using MELRATOR.Models;
using MELRATOR.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MELRATOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfficeDetailPage : BasePage
    {
        private static readonly string CustomerCarePhoneNumber = Resources.LocationDetailsCustomerCarePhoneNumber;

        private OfficeDetailViewModel viewModel;

        public OfficeDetailPage()
            : this(new OfficeDetailViewModel())
        {
        }

        public OfficeDetailPage(OfficeDetailViewModel viewModel)
        {
            InitializeComponent();

            // One instance serves as the binding source and is kept in the field for the tap
            // handlers.
            BindingContext = this.viewModel = viewModel;

            Init();
        }

        void Init()
        {

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Once IsLoaded is true, showing the page again raises no alerts.
            if (!viewModel.IsLoaded)
            {
                // Needed for iOS, otherwise it sends the alert before enough view lifecycle methods happen
                if (CanLoad || Device.RuntimePlatform == Device.iOS)
                {
                    DisplayAlertsIfNeeded();
                }
            }
        }

        async void CustomerCarePhoneNumber_Tapped(object sender, EventArgs e)
        {
            // TryOpenAsync returns false when no app handles the tel: URI; the result is ignored,
            // so the tap then does nothing.
            await Launcher.TryOpenAsync($"tel:{CustomerCarePhoneNumber}");
        }

        async void OfficeLocationAddress_Tapped(object sender, EventArgs e)
        {
            // A null OfficeDetail counts as having no valid location and leads to the error alert.
            if (viewModel.OfficeDetail?.HasValidLocation() ?? false)
            {
                var promptConfig = new ConfirmConfig
                {
                    OkText = Resources.Ok,
                    CancelText = Resources.Cancel,
                    Title = Resources.OpenInMapsPromptText,
                    Message = viewModel.OfficeDetail?.Address ?? string.Empty
                };

                bool result = await UserDialogs.Instance.ConfirmAsync(promptConfig);
                // Cancelling the dialog leaves the page as it is.
                if (result)
                {
                    OpenOfficeLocationInMaps(viewModel.OfficeDetail);
                }
            }
            else
            {
                await DisplayAlert(Resources.ErrorAlertTitle, Resources.OfficeLocationMissingGeoCoords, Resources.Ok);
            }
        }

        async void OpenOfficeLocationInMaps(OfficeDetail officeLocation)
        {
            // The Latitude.Value and Longitude.Value reads below throw if either is null, so they
            // depend on this check passing.
            if (officeLocation.HasValidLocation())
            {
                var launchOptions = new MapLaunchOptions
                {
                    Name = officeLocation.Name ?? Resources.DefaultOfficeLocationName
                };

                var placemark = new Placemark
                {
                    FeatureName = officeLocation.Name ?? Resources.DefaultOfficeLocationName,
                    Thoroughfare = officeLocation.Address,
                    Location = new Location
                    {
                        Latitude = officeLocation.Latitude.Value,
                        Longitude = officeLocation.Longitude.Value
                    }
                };

                // iOS is given only the coordinates, while other platforms get the full placemark
                // with name and address.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    await Map.OpenAsync(placemark.Location, launchOptions);
                }
                else
                {
                    await Map.OpenAsync(placemark, launchOptions);
                }
            }
            else
            {
                await DisplayAlert(Resources.ErrorAlertTitle, Resources.OfficeLocationMissingGeoCoords, Resources.Ok);
            }
        }
    }
}
