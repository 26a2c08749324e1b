/*
 * Checks the Payment Locations tab with and without a device location. With one, places come
 * nearest first and those without a distance go last, the map shows one pin per place with
 * coordinates even after it reloads, and the list page shows an alert for a place without
 * coordinates but opens the maps app for one with them. Without one, the default location is used
 * and the list is sorted by NameFeeWorkAround. It also checks that an office without coordinates
 * gets no distance.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using MELRATOR.Services;
using MELRATOR.ViewModels;
using MELRATOR.Views;
using Xamarin.Essentials;
using Xunit;

namespace MELRATOR.Tests
{
    public class PaymentLocationsTests : DeviceTest
    {
        [Fact]
        public void WithALocationPlacesAndOfficesComeNearestFirst()
        {
            // Giving the device a location and postal code makes the view model use them, so
            // UsingDefaultLocation is false.
            DeviceState.Location = new Location(35.1495, -90.049);
            DeviceState.PostalCode = "38103";
            var phone = StartApp();

            var screen = Type(phone, "ok", "tab 4");
            var viewModel = (PaymentLocationsViewModel)phone.VisiblePage.BindingContext;
            var places = viewModel.PaymentLocations;
            Assert.False(viewModel.UsingDefaultLocation);
            Assert.Contains(places, place => place.Name == "East Community Office");
            // Distance is a string in invariant culture; TakeWhile stops at the first place with
            // none, and the check below shows every later one also has none.
            var miles = places.TakeWhile(place => place.Distance != null).Select(place => double.Parse(place.Distance, CultureInfo.InvariantCulture)).ToList();
            Assert.Equal(miles.OrderBy(m => m), miles);
            Assert.Contains(miles, m => m >= 10);
            Assert.All(places.Skip(miles.Count), place => Assert.Null(place.Distance));

            // The map page's count and its pins, one for each place with coordinates.
            var pinned = places.Count(place => place.HasValidLocation());
            Assert.Contains(string.Format(Resources.PaymentLocationsPageQuantityLabelText, places.Count), screen);
            // Each rendered pin is a screen line holding "pin:".
            Assert.Equal(pinned, screen.Split('\n').Count(line => line.Contains("pin:")));
            // At least one place lacks coordinates, so the count label exceeds the pins.
            Assert.True(pinned < places.Count);

            // The list page: a place without coordinates gets the alert, not the maps app.
            screen = Type(phone, "tap 1");
            Assert.IsType<PaymentLocationsPage>(phone.VisiblePage);
            // "tap n" picks places[n - 1], so this taps the last row, which is expected to lack
            // coordinates.
            Type(phone, "tap " + places.Count);
            Assert.Equal(Resources.PaymentLocationMissingGeoCoords, phone.Dialogs.Single().Message);
            Type(phone, "ok", "tap 2", "ok");
            // "tap 2" picked places[1], whose name is passed to the maps app.
            Assert.Contains(Log, line => line.StartsWith("opened: maps: " + places[1].Name));

            // Back on the map, which reloads: still one pin per place, not the previous load's too.
            screen = Type(phone, "back");
            Assert.IsType<PaymentLocationsMapPage>(phone.VisiblePage);
            Assert.Equal(pinned, screen.Split('\n').Count(line => line.Contains("pin:")));
        }

        [Fact]
        public void WithoutALocationTheDefaultOneIsUsedAndTheListGoesByName()
        {
            var phone = StartApp();

            Type(phone, "ok", "tab 4");
            var viewModel = (PaymentLocationsViewModel)phone.VisiblePage.BindingContext;

            Assert.True(viewModel.UsingDefaultLocation);
            Assert.Equal(Resources.TurnOnLocationServicesTitle, phone.Dialogs.Single().Title);
            var names = viewModel.PaymentLocations.Select(place => place.NameFeeWorkAround).ToList();
            Assert.Equal(names.OrderBy(name => name), names);
            Assert.NotEmpty(names);
        }

        [Fact]
        public async Task AnOfficeWithoutCoordinatesIsListedWithoutADistance()
        {
            // The app's sample data, whose second office has no coordinates.
            var api = (IWebApi)Activator.CreateInstance(typeof(WebApi).Assembly.GetType("MELRATOR.Services.MockWebApi"));
            var viewModel = new PaymentLocationsViewModel(api);

            Assert.True(await viewModel.Load());
            Assert.Null(viewModel.PaymentLocations.Single(place => place.Name == "North Community Office").Distance);
        }
    }
}
