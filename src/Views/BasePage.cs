using System.Linq;
using MELRATOR.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MELRATOR.Views
{
    public class BasePage : ContentPageTheme
    {
        private const string DISMISSED_ALERT_KEY_PREFIX = "com.melrator.dismissedAlert.";

        /// <summary>
        /// Inside a page, Resources otherwise means the inherited VisualElement.Resources
        /// dictionary; this makes Resources.Ok and the like reach the app's strings.
        /// </summary>
        internal new class Resources : MELRATOR.Resources { }

        /// <summary>
        /// Set by MainPage when the user selects this page's tab, so that a tab page loads only
        /// once it is really shown.
        /// </summary>
        public bool CanLoad { get; set; }

        /// <summary>
        /// Runs the appearing logic for a page whose tab was selected; a page that has already
        /// appeared is left alone.
        /// </summary>
        public void TriggerOnAppearing()
        {
            SendAppearing();
        }

        /// <summary>
        /// Shows the active alert that the service gave for this page, matched by the page's title,
        /// unless the user chose "Don't Show Again" for it.
        /// </summary>
        protected async void DisplayAlertsIfNeeded()
        {
            var alerts = ((App)Application.Current).AlertInfo;
            if (alerts == null)
            {
                return;
            }

            var alert = alerts.FirstOrDefault(a => a.PageId == Title && a.Active == "Y"
                && !Preferences.Get(DISMISSED_ALERT_KEY_PREFIX + a.MessageId, false));
            if (alert == null)
            {
                return;
            }

            if (await DisplayAlert(alert.Title, alert.Content, alert.PrimaryButtonText, alert.SecondaryButtonText))
            {
                await Launcher.TryOpenAsync(alert.Url);
            }
            else
            {
                Preferences.Set(DISMISSED_ALERT_KEY_PREFIX + alert.MessageId, true);
            }
        }
    }
}
