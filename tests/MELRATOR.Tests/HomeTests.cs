/*
 * Checks that a new HomeViewModel starts with the bundled default image, that Load replaces it
 * with three image addresses and alert info from the server, and that a view model made later
 * starts from that cached list.
 */
using System.Threading.Tasks;
using MELRATOR.Services;
using MELRATOR.ViewModels;
using Xunit;

namespace MELRATOR.Tests
{
    public class HomeTests : DeviceTest
    {
        [Fact]
        public async Task LoadReplacesTheDefaultImageAndLaterStartsFromTheCachedList()
        {
            var first = new HomeViewModel(new WebApi());
            Assert.Equal(new[] { "melrator_featured_photo" }, first.Images);

            Assert.True(await first.Load());

            Assert.Equal(3, first.Images.Count);
            Assert.StartsWith("https://", first.Images[0]);
            Assert.NotNull(first.AlertInfo);
            Assert.Equal(first.Images, new HomeViewModel(new WebApi()).Images);
        }
    }
}
