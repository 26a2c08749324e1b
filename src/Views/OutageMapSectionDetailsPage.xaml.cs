/*
 * Page that binds a detail view model and, on each appearance, may show alerts while that model is
 * not yet loaded.
 */
using MELRATOR.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MELRATOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OutageMapSectionDetailsPage : BasePage
    {
        OutageMapSectionDetailViewModel viewModel;

        /// <summary>
        /// Chains to the main constructor with a newly created view model.
        /// </summary>
        OutageMapSectionDetailsPage() : this(new OutageMapSectionDetailViewModel()) { }

        public OutageMapSectionDetailsPage(OutageMapSectionDetailViewModel viewModel)
        {
            InitializeComponent();

            // The field keeps the same instance so OnAppearing can check IsLoaded.
            BindingContext = this.viewModel = viewModel;

            Init();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // On iOS the CanLoad check is skipped.
            if (!viewModel.IsLoaded && 
                (CanLoad || Device.RuntimePlatform == Device.iOS))
                DisplayAlertsIfNeeded();
        }

        void Init() { }

    }
}
