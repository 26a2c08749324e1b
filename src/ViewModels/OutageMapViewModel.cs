/*
 * A view model for the outage map that loads outage details and summary totals from the web API
 * and records when they were fetched. Load also reads the refresh interval from the API as text
 * and stores it in OutageTimer when it parses as an integer. IsBusy is true for the whole call and
 * cleared in the finally block. A timeout and other failures are logged separately, and both
 * return false.
 */
using MELRATOR.Models;
using MELRATOR.Services;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace MELRATOR.ViewModels
{
    public class OutageMapViewModel : BaseViewModel
    {
        OutageDetailsResponse _outages;
        int _outageCount;
        int _customersAffectedCount;
        string _lastrefreshed;
        public OutageMapViewModel() : this(null) { }

        public OutageMapViewModel(IWebApi api) : base(api)
        {
            Title = Resources.OutageMapPageTitle;
        }

        public OutageDetailsResponse Outages
        {
            get => _outages;
            set => SetProperty(ref _outages, value);
        }

        public int OutageCount
        {
            get => _outageCount;
            set => SetProperty(ref _outageCount, value);
        }

        public int CustomersAffectedCount
        {
            get => _customersAffectedCount;
            set => SetProperty(ref _customersAffectedCount, value);
        }

        public int OutageTimer { get; set; }

        public string LastRefreshed
        {
            get => _lastrefreshed;
            set => SetProperty(ref _lastrefreshed, value);
        }

        public async Task<bool> Load()
        {
            try
            {
                IsBusy = true;

                Outages = await api.GetOutagesAsync();
                // A missing summary sets both totals to 0 instead of throwing.
                CustomersAffectedCount = Outages.Summary?.NumberOfCustomersAffected ?? 0;
                OutageCount = Outages.Summary?.TotalNumberOfOutages ?? 0;
                // The timestamp uses the device's local time in a 12-hour month/day/year format
                // with an AM/PM marker.
                LastRefreshed = "Last Refreshed: " + DateTime.Now.ToString("MM/dd/yyyy hh:mm tt");

                var outageTimer = await api.GetOutageRefreshTimerAsync();
                var timer = 5;

                // OutageTimer changes only when the text parses as an integer, for example "10"
                // gives 10; otherwise it keeps its previous value, which is 0 before any
                // successful parse.
                if (Int32.TryParse(outageTimer.Value, out timer))
                {
                    OutageTimer = timer;
                }



                IsLoaded = true;

                return true;
            }
            catch (TaskCanceledException)
            {
                System.Console.Error.WriteLine("API call to get outage map has timed out.");
                return false;
            }
            catch (Exception e)
            {
                System.Console.Error.WriteLine("Failed to get outages from API: " + e.StackTrace);
                return false;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
