/*
 * A view model for the payment locations page that builds one list from nearby payment places and
 * company offices. Load reads a search radius from the API and tries the device location,
 * reverse-geocoded to a placemark for a zip code and a point to measure from. It then fetches
 * offices and nearby places for that zip code and radius, and adds each office as a place with a
 * distance in miles. The list is sorted by distance when a placemark was found and by
 * NameFeeWorkAround otherwise. If locating throws, the default zip code, point and a radius of 50
 * are used.
 */
using MELRATOR.Models;
using MELRATOR.Services;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MELRATOR.ViewModels
{
    public class PaymentLocationsViewModel : BaseViewModel
    {
        ObservableCollection<PlaceDetail> _paymentLocations;

        public PaymentLocationsViewModel() : this(null) { }

        public PaymentLocationsViewModel(IWebApi api) : base(api)
        {
            Title = Resources.PaymentLocationsPageTitle;
            UserLocation = Constants.DEFAULT_LOCATION;
        }

        public ObservableCollection<PlaceDetail> PaymentLocations
        {
            get => _paymentLocations ?? new ObservableCollection<PlaceDetail>();
            set => SetProperty(ref _paymentLocations, value);
        }


        public Location UserLocation { get; set; }

        public bool UsingDefaultLocation { get; set; }

        public int Radius { get; set; }

        public async Task<bool> Load()
        {
            try
            {
                // The flag is reset on every load, so it reflects only the current attempt.
                UsingDefaultLocation = false;
                IsBusy = true;
                string zipCode = Constants.DEFAULT_ZIP_CODE;

                var radiusFromApi = await api.GetPaymentLocationsRadiusAsync();
                var radius = 30;

                // Radius is replaced only when the API text parses as an integer; otherwise it
                // keeps its previous value.
                if (Int32.TryParse(radiusFromApi.Value, out radius))
                {
                    Radius = radius;
                }

                // Distances are measured from the default point unless geocoding finds a placemark.
                Location userLocation = Constants.DEFAULT_LOCATION;
                bool hasUserLocation = false;

                
                try
                {
                    // UserLocation keeps the raw device fix, while the local userLocation gets the
                    // placemark's point; a null fix or no placemark leaves the default zip code
                    // and point without setting UsingDefaultLocation.
                    UserLocation = await Geolocation.GetLocationAsync();
                    if (UserLocation != null)
                    {
                        var placemark = (await Geocoding.GetPlacemarksAsync(UserLocation))?.FirstOrDefault();
                        if (placemark != null)
                        {
                            userLocation = new Location(placemark.Location);
                            zipCode = placemark.PostalCode;
                            hasUserLocation = true;
                        }
                    }
                }
                catch(Exception)
                {
                    // Any failure while locating or geocoding falls back to defaults and overrides
                    // the API radius; for example, an API value of "25" becomes 50 here.
                    zipCode = Constants.DEFAULT_ZIP_CODE;
                    Radius = 50;
                    userLocation = Constants.DEFAULT_LOCATION;
                    UsingDefaultLocation = true;
                }

                // Offices are fetched before the nearby places and are appended to the list
                // returned for the nearby places.
                var offices = (await api.GetOfficeLocationsAsync());
                var newLocations = await api.GetNearbyPaymentLocationsAsync(zipCode, Radius);

                foreach (OfficeDetail officeDetail in offices)
                {
                    // An office without coordinates gets no distance, like a place without them.
                    var officeLocation = officeDetail.HasValidLocation() ? new Location(officeDetail.Latitude.Value, officeDetail.Longitude.Value) : null;
                    newLocations.Add(new PlaceDetail
                    {
                        Address = officeDetail.Address,
                        Distance = officeLocation == null ? null : Location.CalculateDistance(userLocation, officeLocation, DistanceUnits.Miles).ToString(),
                        Latitude = officeDetail.Latitude,
                        Longitude = officeDetail.Longitude,
                        Name = officeDetail.Name
                    });
                }

                // Distance is text, so it is sorted by the number it holds, places without one
                // last. Without a user location the list is sorted by NameFeeWorkAround.
                PaymentLocations = hasUserLocation ? new ObservableCollection<PlaceDetail>(newLocations.OrderBy(place => double.TryParse(place.Distance, NumberStyles.Float, CultureInfo.InvariantCulture, out var miles) ? miles : double.MaxValue)) : new ObservableCollection<PlaceDetail>(newLocations.OrderBy(place => place.NameFeeWorkAround));


                // Both sort paths pass through here; any exception from an API call skips this and
                // is caught below, leaving IsLoaded unchanged.
                IsLoaded = true;
                return true;
            }
            catch (TaskCanceledException)
            {
                System.Console.Error.WriteLine("API call to get nearby payment locations timed out.");
                return false;
            }
            catch (Exception e)
            {
                System.Console.Error.WriteLine("Failed to get nearby payment locations: " + e.Message);
                return false;
            }
            finally
            {
                IsBusy = false;
            }

        }


    }
}
