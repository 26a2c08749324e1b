/*
 * Binds a MainViewModel to the tab page and, on Android only, handles tab switches: selecting a
 * NavigationPage tab resets the app's review idle timer, and a BasePage root is marked loadable
 * and told to run its appearing logic.
 */
using System;
using MELRATOR.Controls;
using MELRATOR.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MELRATOR.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainPage : BottomNavTabPage
	{
		private MainViewModel viewModel;

		public MainPage() : this(new MainViewModel())
		{
		}

		public MainPage(MainViewModel viewModel)
		{
			InitializeComponent();

			this.BindingContext = this.viewModel = viewModel;

			// On other platforms no tab-change handler is attached.
			if (Device.RuntimePlatform == Device.Android)
			{
				CurrentPageChanged += MainPage_CurrentPageChanged;
			}
		}

		void MainPage_CurrentPageChanged(object sender, System.EventArgs e)
		{
			if (CurrentPage is NavigationPage)
			{
				((App)Application.Current).ReviewManager.ResetIdleTimer();

				var navPage = CurrentPage as NavigationPage;
				if (navPage.RootPage is BasePage)
				{
					var basePage = navPage.RootPage as BasePage;
					// CanLoad is set first so it is already true when TriggerOnAppearing runs.
					basePage.CanLoad = true;
					basePage.TriggerOnAppearing();
				}
			}
		}

	}
}
