/*
 * Checks the app at start: five tabs in this order with the given selected-tab color, and Home
 * visible with its view model already loaded once the phone is idle.
 */
using System.Linq;
using MELRATOR.ViewModels;
using MELRATOR.Views;
using Xamarin.Forms;
using Xunit;

namespace MELRATOR.Tests
{
    public class StartTests : DeviceTest
    {
        [Fact]
        public void AppStartsWithFiveTabsAndHomeFirst()
        {
            var phone = StartApp();

            var tabs = (TabbedPage)phone.App.MainPage;
            Assert.Equal(new[] { "Home", "My Account", "Outage Map", "Payment Locations", "More" }, tabs.Children.Select(page => page.Title));
            Assert.Equal(Color.FromHex("#0099FF"), tabs.SelectedTabColor);
            var home = Assert.IsType<HomePage>(phone.VisiblePage);
            Assert.True(((HomeViewModel)home.BindingContext).IsLoaded);
        }
    }
}
