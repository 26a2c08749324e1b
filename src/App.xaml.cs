using MELRATOR.Models;
using MELRATOR.Services;
using MELRATOR.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MELRATOR
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // One WebApi for the whole app, so its cached settings are fetched once.
            DependencyService.Register<IWebApi, WebApi>();
            ReviewManager = new ReviewManager();

            MainPage = new MainPage();
        }

        public ReviewManager ReviewManager { get; set; }

        /// <summary>
        /// The service's alerts, loaded by the home page; each page shows its own.
        /// </summary>
        public AlertInfo[] AlertInfo { get; set; }
    }
}
