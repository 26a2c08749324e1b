/*
 * Checks the outage map's view models and helper: Load takes the totals and refresh timer from the
 * server, ColorForOutageSection picks a section's color range by its customer count, and a
 * section's details list each outage as a named group of four rows. The detail view model needs
 * the app's registered WebApi, hence StartApp before it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MELRATOR.Models;
using MELRATOR.Services;
using MELRATOR.Util;
using MELRATOR.ViewModels;
using Xunit;

namespace MELRATOR.Tests
{
    public class OutageMapTests : DeviceTest
    {
        [Fact]
        public async Task LoadGivesTheTotalsAndTheRefreshTimer()
        {
            var viewModel = new OutageMapViewModel(new WebApi());

            Assert.True(await viewModel.Load());

            Assert.Equal(5, viewModel.OutageCount);
            Assert.Equal(1425, viewModel.CustomersAffectedCount);
            // Matches the server's refresh timer setting of "2" read in WebApiTests.
            Assert.Equal(2, viewModel.OutageTimer);
            Assert.StartsWith("Last Refreshed: ", viewModel.LastRefreshed);
            Assert.True(viewModel.IsLoaded);
        }

        [Fact]
        public void ASectionTakesTheFirstRangeThatHoldsItsCount()
        {
            var ranges = new List<ColorRange>
            {
                new ColorRange { Min = 1, Max = 10, HexColor = "#00ff00" },
                new ColorRange { Min = 10, Max = 100, HexColor = "#ffff00" },
            };
            string ColorFor(int? count, List<ColorRange> colorRanges) =>
                OutageMapUtil.ColorForOutageSection(new Section { CustomerCount = count }, colorRanges).HexColor;

            // Ranges hold both ends: 10 lies in both and goes to the first, 100 only fits the
            // second, 101 fits none.
            Assert.Equal("#00ff00", ColorFor(1, ranges));
            Assert.Equal("#00ff00", ColorFor(10, ranges));
            Assert.Equal("#ffff00", ColorFor(100, ranges));
            // The result is a range with a null HexColor, not null itself, or .HexColor here would
            // throw.
            Assert.Null(ColorFor(101, ranges));
            // A null count, and an empty range list, also give a range with no color.
            Assert.Null(ColorFor(null, ranges));
            Assert.Null(ColorFor(5, new List<ColorRange>()));
        }

        [Fact]
        public void ASectionsDetailsGroupEachOutageInFourRows()
        {
            var section = new Section
            {
                CustomerCount = 12,
                Outages = new List<Outage>
                {
                    new Outage { OutageNum = "7", Impact = "One Block", Status = "Crew on site", Timestamp = "12/13/2026 06:12 AM", ETOR = "12/13/2026 11:30 AM" },
                    new Outage { OutageNum = "8", Impact = "Single Customer", Status = "Assessing", Timestamp = "12/13/2026 07:19 AM", ETOR = "  " },
                    // As the XML gives it when the etor element is missing.
                    new Outage { OutageNum = "9", Impact = "Single Customer", Status = "Assessing", Timestamp = "12/13/2026 07:40 AM" },
                },
            };

            // The view model takes the app's registered WebApi, so the app runs first.
            StartApp();
            var details = new OutageMapSectionDetailViewModel(section);

            Assert.Equal(12, details.CustomersAffectedCount);
            Assert.Equal(3, details.TotalOutages);
            // Each group is named with the outage number header text and the outage number.
            Assert.Equal(Resources.OutageNumberHeaderText + " 7", details.SectionItems[0].Name);
            Assert.Equal(new[] { Resources.OutageDetailImpactText, Resources.OutageDetailStatusText, Resources.OutageDetailReportedText, Resources.OutageDetailEstimatedRepairText },
                details.SectionItems[0].Select(row => row.Key));
            Assert.Equal(new[] { "One Block", "Crew on site", "12/13/2026 06:12 AM", "12/13/2026 11:30 AM" }, details.SectionItems[0].Select(row => row.Value));
            // Outages 8 and 9 have a blank and a missing ETOR; both groups show the default ETOR
            // text in their last row.
            Assert.All(details.SectionItems.Skip(1), group => Assert.Equal(Resources.OutageDetailDefaultETOR, group.Last().Value));
        }
    }
}
