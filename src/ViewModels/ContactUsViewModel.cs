/*
 * A view model for the contact page that loads office locations and contacts from the web API and
 * shows one of two lists at a time. An integer segment index drives two visibility flags that the
 * view binds to. Load fills both collections in sequence and reports success as a bool, with
 * IsBusy held true for the whole call. Both collection getters never return null, even before
 * loading.
 */
using MELRATOR.Models;
using MELRATOR.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Essentials;

namespace MELRATOR.ViewModels
{
    public class ContactUsViewModel : BaseViewModel
    {
        int _selectedSegment;
        bool _showPhoneNumbers;
        bool _showOfficeLocations;
        ObservableCollection<Contact> _contacts;
        ObservableCollection<OfficeDetail> _officeLocations;

        public ContactUsViewModel() : this(null) { }

        public ContactUsViewModel(IWebApi api) : base(api)
        {
            Title = Resources.ContactUsPageTitle;
            UserLocation = Constants.DEFAULT_LOCATION;
            // Setting the segment here also sets both visibility flags, so the phone list starts
            // visible.
            SelectedSegment = 0;
        }

        public Location UserLocation { get; set; }

        public int SelectedSegment
        {
            get => _selectedSegment;
            // Segment 0 shows phone numbers and segment 1 shows office locations; any other value
            // hides both. Both flags and SelectedSegment raise change notifications on every set,
            // even when the value is unchanged.
            set
            {
                _selectedSegment = value;
                ShowPhoneNumbers = SelectedSegment == 0;
                ShowOfficeLocations = SelectedSegment == 1;
                OnPropertyChanged(nameof(SelectedSegment));
            }
        }

        public ObservableCollection<OfficeDetail> OfficeLocations
        {
            // While the field is null, each read returns a new empty collection, so items added to
            // that instance are not kept; assign a collection to store one.
            get => _officeLocations ?? new ObservableCollection<OfficeDetail>();
            set => SetProperty(ref _officeLocations, value);
        }

        public ObservableCollection<Contact> Contacts
        {
            get => _contacts ?? new ObservableCollection<Contact>();
            set => SetProperty(ref _contacts, value);
        }

        public async Task<bool> Load()
        {
            try
            {
                IsBusy = true;

                // Offices are fetched before contacts, so if the contacts call fails,
                // OfficeLocations has already been replaced while IsLoaded stays unchanged and the
                // method returns false.
                var officeLocations = await api.GetOfficeLocationsAsync();
                OfficeLocations = new ObservableCollection<OfficeDetail>(officeLocations);

                var contacts = await api.GetContactsAsync();
                Contacts = new ObservableCollection<Contact>(contacts);



                IsLoaded = true;
                return true;
            }
            catch (Exception e)
            {
                // Failures from either API call end up here and are only logged; the caller learns
                // of them through the false result.
                System.Console.Error.WriteLine("Failed to get contacts from API: " + e.StackTrace);
                return false;
            }
            finally
            {
                IsBusy = false;
            }
        }

        public bool ShowPhoneNumbers
        {
            get => _showPhoneNumbers;
            set
            {
                _showPhoneNumbers = value;
                OnPropertyChanged(nameof(ShowPhoneNumbers));
            }
        }
        public bool ShowOfficeLocations
        {
            get => _showOfficeLocations;
            set
            {
                _showOfficeLocations = value;
                OnPropertyChanged(nameof(ShowOfficeLocations));
            }
        }
    }
}
