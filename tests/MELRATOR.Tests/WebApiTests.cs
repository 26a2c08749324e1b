using System.Linq;
using System.Threading.Tasks;
using MELRATOR.Services;
using Xunit;

namespace MELRATOR.Tests
{
    public class WebApiTests : DeviceTest
    {
        [Fact]
        public async Task OutagesAreReadFromTheXmlAtTheEndpointTheServerNames()
        {
            var outages = await new WebApi().GetOutagesAsync();

            Assert.Equal(5, outages.Summary.TotalNumberOfOutages);
            Assert.Equal(1425, outages.Summary.NumberOfCustomersAffected);
            // CustomerCount is int?, hence the int?[] array.
            Assert.Equal(new int?[] { 4, 41, 191, 1189 }, outages.Sections.Select(section => section.CustomerCount));
            Assert.Equal(new[] { "1024041", "1024045" }, outages.Sections[2].Outages.Select(outage => outage.OutageNum));
            Assert.Equal(4, outages.Sections[0].Coordinates.Count);
            Assert.Equal("#ff7700", outages.ColorRanges[2].HexColor);
        }

        [Fact]
        public async Task ContactsComeFromTheServerElseFromTheBundledFile()
        {
            var served = await new WebApi().GetContactsAsync();
            // The refusing address is set only after the first call, and the second WebApi is made
            // after the switch.
            Server.Use(Server.RefusingUrl);
            var bundled = await new WebApi().GetContactsAsync();

            Assert.Contains(served, contact => contact.Name == "Business Accounts");
            Assert.NotEmpty(bundled);
            // Lacking the entry only the server has proves the second list came from the bundled
            // file.
            Assert.DoesNotContain(bundled, contact => contact.Name == "Business Accounts");
            Assert.All(bundled, contact => Assert.False(string.IsNullOrEmpty(contact.Number)));
        }

        [Fact]
        public async Task OfficesComeFromTheBundledFile()
        {
            Server.Use(Server.RefusingUrl);

            var offices = await new WebApi().GetOfficeLocationsAsync();

            Assert.NotEmpty(offices);
            // Every bundled office must have a valid location, a name, an address and hours.
            Assert.All(offices, office => Assert.True(office.HasValidLocation() && office.Name != null && office.Address != null && office.Hours != null));
        }

        [Fact]
        public async Task PaymentPlacesAreThoseWithinTheRadius()
        {
            var api = new WebApi();

            // The radius is in miles; 5 gives exactly these three places in this order.
            var near = await api.GetNearbyPaymentLocationsAsync("38103", 5);
            var farther = await api.GetNearbyPaymentLocationsAsync("38103", 50);

            Assert.Equal(new[] { "Kroger #402", "Downtown Pharmacy", "Cash Saver #11" }, near.Select(place => place.Name));
            // Places without coordinates are left out of the distance check.
            Assert.All(near.Where(place => place.HasValidLocation()), place => Assert.True(double.Parse(place.Distance, System.Globalization.CultureInfo.InvariantCulture) <= 5));
            Assert.Contains(farther, place => place.Name == "Walgreens #7711");
            // Tupelo Market lies beyond even the 50-mile radius.
            Assert.DoesNotContain(farther, place => place.Name == "Tupelo Market");
        }

        [Fact]
        public async Task SettingsComeFromTheServerElseDefaultTo5And50()
        {
            var served = new WebApi();
            var servedTimer = (await served.GetOutageRefreshTimerAsync()).Value;
            var servedRadius = (await served.GetPaymentLocationsRadiusAsync()).Value;
            Server.Use(Server.RefusingUrl);
            var refused = new WebApi();

            // The server gives "2" and "50"; refused, the defaults are "5" and "50", so only the
            // timer tells served from default.
            Assert.Equal("2", servedTimer);
            Assert.Equal("50", servedRadius);
            Assert.Equal("5", (await refused.GetOutageRefreshTimerAsync()).Value);
            Assert.Equal("50", (await refused.GetPaymentLocationsRadiusAsync()).Value);
        }

        [Fact]
        public async Task AlertsAreNullWhenTheServerRefuses()
        {
            var served = await new WebApi().GetAlertInfoAsync();
            Server.Use(Server.RefusingUrl);

            Assert.Contains(served, alert => alert.PageId == "Home" && alert.Active == "Y");
            // When the server refuses, the whole result is null, not an empty list.
            Assert.Null(await new WebApi().GetAlertInfoAsync());
        }
    }
}
