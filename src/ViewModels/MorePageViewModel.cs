/*
 * A view model for the "More" page that sets the page title and an app version label shown to the
 * user.
 */
using System;
using MELRATOR.Models;
using MELRATOR.Services;
using Xamarin.Essentials;

namespace MELRATOR.ViewModels
{
    public class MorePageViewModel : BaseViewModel
    {
        string _appversion;

        public MorePageViewModel() : this(null) { }

        public MorePageViewModel(IWebApi api) : base(api)
        {
            Title = Resources.MorePageTitle;
            // The version comes from Xamarin.Essentials version tracking and is read once here,
            // when the view model is created.
            AppVersion = "App Version: " + VersionTracking.CurrentVersion;
        }

        public string AppVersion
        {
            get => _appversion;
            set => SetProperty(ref _appversion, value);
        }


    }
}
