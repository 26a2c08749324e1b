/*
 * A view model for a single office's detail page, holding the office to show and the point used as
 * the user's location.
 */
using MELRATOR.Models;
using MELRATOR.Services;
using Xamarin.Essentials;

namespace MELRATOR.ViewModels
{
    public class OfficeDetailViewModel : BaseViewModel
    {
        OfficeDetail _officeDetail;

        public OfficeDetailViewModel() : this(null) { }

        public OfficeDetailViewModel(IWebApi api) : base(api)
        {
            Title = Resources.OfficeDetailPageTitle;
            // Starts at the default location; other code can replace UserLocation, which raises no
            // change notification.
            UserLocation = Constants.DEFAULT_LOCATION;
        }

        public Location UserLocation { get; set; }


        public OfficeDetail OfficeDetail
        {
            get => _officeDetail;
            set => SetProperty(ref _officeDetail, value);
        }
    }
}
