/*
 * A view model for the account page that holds a URL and a back-navigation flag, set by other code
 * for a web view to bind to. Load only checks connectivity and makes no API call. IsBusy is true
 * during the check and cleared in the finally block on every path.
 */
using MELRATOR.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MELRATOR.ViewModels
{
    public class MyAccountViewModel : BaseViewModel
    {
        string _url;
        bool _canGoBack;

        public MyAccountViewModel() : this(null) { }

        public MyAccountViewModel(IWebApi api) : base(api)
        {
            Title = Resources.MyAccountPageTitle;
        }




        /// <summary>
        /// Checks for internet connection. Sets IsLoaded as true if there's Internet. If not, returns false
        /// </summary>

        public async Task<bool> Load()
        {
            try
            {
                IsBusy = true;

                // Only full internet access counts; other NetworkAccess values such as local or
                // constrained access return false.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    IsLoaded = true;
                    return true;
                }
                else
                {
                    // The offline path leaves IsLoaded as it was, so a previous successful load
                    // stays recorded.
                    return false;
                }

            }
            catch (Exception e)
            {
                System.Console.Error.WriteLine("Failed to get internet connection: " + e.StackTrace);
                return false;
            }
            finally
            {
                IsBusy = false;
            }

        }

        public string Url
        {
            get => _url;
            set => SetProperty(ref _url, value);
        }

        public bool CanGoBack
        {
            get => _canGoBack;
            set => SetProperty(ref _canGoBack, value);
        }
    }
}
