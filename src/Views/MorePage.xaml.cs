/*
 * Code-behind for a menu page whose cells either push further pages or open web addresses in an
 * external app, with a view model that binds the page and gates alerts on first appearance.
 */
using System;
using MELRATOR.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MELRATOR.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MorePage : BasePage
	{
		readonly MorePageViewModel viewModel;
		public MorePage (MorePageViewModel viewModel)
		{
			InitializeComponent ();

			// One instance serves as both field and BindingContext, so OnAppearing checks the same
			// state the bindings show.
			BindingContext = this.viewModel = viewModel;

			Init();
		}
		public MorePage(): this(new MorePageViewModel())
        {
		}

		private void Init(){
		}

		protected override void OnAppearing(){
			base.OnAppearing();
			// Alerts run only while not loaded, and on iOS even when the inherited CanLoad is
			// false.
			if(!viewModel.IsLoaded){
				if(CanLoad || Device.RuntimePlatform == Device.iOS){
					DisplayAlertsIfNeeded();
				}

			}
		}

		void ViewCell_ContactUs_Tapped(object sender, EventArgs e)
		{
            Navigation.PushAsync(new ContactUsPage());
		}

        async void ViewCell_MELRATOR_Tapped(object sender, EventArgs e)
        {
            // TryOpenAsync reports with a bool when no app can open the address; the page shows
            // nothing either way.
            await Launcher.TryOpenAsync("http://www.citypower.example");
        }

        void ViewCell_MyOutage_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new MyOutagePage());
        }

        async void ViewCell_GoC_Tapped(object sender, EventArgs e)
        {
            await Launcher.TryOpenAsync("https://www.citypower.example/residential/giftofcomfort");
        }
    }
}
