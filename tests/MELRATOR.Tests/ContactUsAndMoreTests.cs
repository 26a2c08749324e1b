/*
 * Checks Contact Us, reached from the More tab: it opens on the phone numbers, switches to office
 * locations with one map pin per office that has a valid location, and a pin tap opens that
 * office's detail page. Also checks that More shows the assembly version.
 */
using System.Linq;
using MELRATOR.Controls;
using MELRATOR.ViewModels;
using MELRATOR.Views;
using Xunit;

namespace MELRATOR.Tests
{
    public class ContactUsAndMoreTests : DeviceTest
    {
        [Fact]
        public void ContactUsOpensOnPhoneNumbersThenOfficePinsOpenTheirDetails()
        {
            var phone = StartApp();

            // Home's alert, the More tab, Contact Us, and Contact Us's own alert.
            var screen = Type(phone, "ok", "tab 5", "tap 1", "ok");
            var page = Assert.IsType<ContactUsPage>(phone.VisiblePage);
            var viewModel = (ContactUsViewModel)page.BindingContext;
            Assert.True(viewModel.ShowPhoneNumbers);
            Assert.Contains("[3] 555-555-0100", screen);
            Assert.Contains("555-555-0133", screen);
            Assert.DoesNotContain("pin:", screen);

            screen = Type(phone, "tap 2");
            Assert.True(viewModel.ShowOfficeLocations);
            Assert.False(viewModel.ShowPhoneNumbers);
            Assert.DoesNotContain("555-555-0100", screen);
            var map = (OfficeDetailMap)page.FindByName("mapView");
            // Pins come in list order, labelled with the office name, and only for offices whose
            // HasValidLocation is true.
            Assert.Equal(viewModel.OfficeLocations.Where(office => office.HasValidLocation()).Select(office => office.Name), map.Pins.Select(pin => pin.Label));

            Type(phone, "tap 4");
            var detail = Assert.IsType<OfficeDetailPage>(phone.VisiblePage);
            // Assert.Same: the detail view model holds the list's own office object, not an equal
            // one.
            Assert.Same(viewModel.OfficeLocations[1], ((OfficeDetailViewModel)detail.BindingContext).OfficeDetail);
        }

        [Fact]
        public void MoreShowsTheAppVersion()
        {
            var phone = StartApp();

            var screen = Type(phone, "ok", "tab 5");

            Assert.Contains("App Version: " + typeof(App).Assembly.GetName().Version.ToString(3), screen);
        }
    }
}
