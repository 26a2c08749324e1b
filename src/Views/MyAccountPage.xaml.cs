/*
 * Hosts the account web portal in a web view and adds native behaviour around it: a loading
 * overlay while portal or sign-in pages load, a back toolbar button driven by the web history, and
 * script injected after each page loads. Credentials typed on the sign-in page arrive through a
 * registered web view action and are held in fields. They are written to secure storage only after
 * a successful biometric check. On later sign-in page loads the stored pair is filled back into
 * the page, once per prompt cycle. A logout navigation erases the stored pair and re-arms that
 * prompt.
 */
using MELRATOR.ViewModels;
using Newtonsoft.Json;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MELRATOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAccountPage : BasePage
    {
        /// <summary>
        /// Matched as a substring anywhere in a URL to recognise the sign-in page, where back is
        /// disabled.
        /// </summary>
        private const string LOGIN_PAGE_URL = "loginuserpass.php";
        /// <summary>
        /// The same two keys name the secure storage entries and the fields read from the JSON that
        /// the sign-in page posts.
        /// </summary>
        private const string SAVED_USERNAME_KEY = "username";
        private const string SAVED_PW_KEY = "password";

        private MyAccountViewModel viewModel;
        private ToolbarItem _backButton;
        /// <summary>
        /// Created once in Init, shown while navigating and hidden after navigation; IsShowing
        /// checks keep it from being shown or hidden twice.
        /// </summary>
        private Acr.UserDialogs.IProgressDialog loadingDialog;
        /// <summary>
        /// Holds the typed credentials until SaveCredentials persists them or discards them; both
        /// fields are nulled afterwards.
        /// </summary>
        private string loginUsername;
        private string loginPassword;
        private string currentUrl = string.Empty;
        /// <summary>
        /// Gates both the auto-fill on the sign-in page and the save prompt on the account home; it
        /// is cleared after an auto-fill and set again on logout.
        /// </summary>
        private bool canPromptFaceId = true;

        public MyAccountPage() : this(new MyAccountViewModel()) { }

        public MyAccountPage(MyAccountViewModel viewModel) {
            InitializeComponent();

            BindingContext = this.viewModel = viewModel;

            Init();
        }

        private void Init() {
            // The sign-in page's script hands its form data to OnLoginClicked through this action.
            webView.RegisterAction(OnLoginClicked);
            loadingDialog = Acr.UserDialogs.UserDialogs.Instance.Loading(Resources.LoadingMessage, null, null, false, Acr.UserDialogs.MaskType.Black);
            webView.Navigated += OnWebViewNavigated;
            webView.Navigating += OnWebViewNavigating;

            // The command is empty; the click is handled through Clicked, and the item is kept so
            // each navigation can enable or disable it.
            var back = new ToolbarItem(Resources.Back, null, () => { }, ToolbarItemOrder.Primary, 0);
            back.Clicked += OnBackButtonClicked;
            ToolbarItems.Add(back);
            _backButton = back;
        }

        protected override async void OnAppearing() {
            base.OnAppearing();
            // Loading runs only while the view model reports it isn't loaded; on iOS it proceeds
            // even when CanLoad is false.
            if (!viewModel.IsLoaded) {
                if (CanLoad || Device.RuntimePlatform == Device.iOS) {
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading(Resources.LoadingMessage);
                    bool isConnected = await viewModel.Load();
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    if (!isConnected) {
                        await DisplayAlert(Resources.ErrorAlertTitle, Resources.NoNetworkAvailableErrorMessage, Resources.Ok);
                    }
                    else if (!viewModel.IsBusy) {
                        // The start address is set and alerts are shown only when the load found a
                        // network and the view model isn't busy.
                        viewModel.Url = "https://myaccount.utility.example/";
                        DisplayAlertsIfNeeded();
                    }
                }
            }
        }

        private void OnWebViewNavigating(object sender, WebNavigatingEventArgs e) {
            // We don't want to be prompted to rate on the my account screen.
            ((App)(Application.Current)).ReviewManager.StopIdleTimer();
            // Only portal and sign-in hosts show the overlay; other hosts load without it, and a
            // redirect while it is already up does not show it again.
            if (!loadingDialog.IsShowing) {
                if (e.Url.StartsWith("https://myaccount.utility.example/") || e.Url.StartsWith("https://sso.utility.example/") || e.Url.StartsWith("https://myaccount-uat.utility.example/")) {
                    loadingDialog.Show();
                }
            }
            // Open mailto links in the external email app.
            if (e.Url.StartsWith("mailto", StringComparison.CurrentCulture)) {
                // Not awaited; cancelling stops the web view from loading the mailto URL, and the
                // return skips the logout check.
                Launcher.TryOpenAsync(e.Url);
                e.Cancel = true;
                return;
            }
            if (e.Url.StartsWith("https://myaccount.utility.example/logoutpre") || e.Url.StartsWith("https://myaccount-uat.utility.example/logoutpre")) {
                // Cleared before the logout page loads, so the next sign-in page finds nothing
                // stored and is not auto-filled.
                ClearSavedCredentials();
                canPromptFaceId = true;
            }
        }

        private async void OnWebViewNavigated(object sender, WebNavigatedEventArgs e) {
            // Kept for OnBackButtonClicked, which decides from it how back behaves.
            currentUrl = e.Url;
            if (loadingDialog.IsShowing) {
                loadingDialog.Hide();
            }

            // Don't allow pop-ups from the bill/payment page to open a new window in xamarin
            webView.Eval("window.open = function(open) { return function (url, name, features) { window.location.href = url; return window; }; } (window.open);");

            string myAccountUrl = "https://myaccount.utility.example/";

            // If the back button should be allowed (Not on the account page or login screen)
            viewModel.CanGoBack = !e.Url.Contains(LOGIN_PAGE_URL) && !e.Url.Equals(myAccountUrl);
            _backButton.IsEnabled = viewModel.CanGoBack;

            // Override window.close to work as "Exit" on usage page instead of destroying xamarin window
            if (e.Url.StartsWith("https://myaccount.utility.example/exploreuse") || e.Url.StartsWith("https://myaccount.utility.example/close_exploreusage") 
                || e.Url.StartsWith("https://myaccount-uat.utility.example/exploreuse") || e.Url.StartsWith("https://myaccount-uat.utility.example/close_exploreusage")) {
                webView.Eval("window.close = function(){window.history.back();}");
            }

            if (e.Url.StartsWith("https://sso.utility.example/sso/module.php/core/loginuserpass.php") || e.Url.StartsWith("https://sso-uat.utility.example/sso/module.php/core/loginuserpass.php")) {
                string js;
                // The embedded script is read again and evaluated on every sign-in page load.
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("MELRATOR.Static.login-overrides.js")) {
                    using (StreamReader reader = new StreamReader(stream)) {
                        js = reader.ReadToEnd();
                        webView.Eval(js);
                    }
                }

                // The flag short-circuits first, and the storage check comes before
                // CheckBiometrics, so the biometric prompt appears only when a pair is stored. A
                // successful check also runs SaveCredentials, which here usually just clears the
                // empty fields.
                if (canPromptFaceId && await HasSavedCredentials() && await CheckBiometrics(false)) {
                    canPromptFaceId = false;
                    var username = await SecureStorage.GetAsync(SAVED_USERNAME_KEY);
                    var password = await SecureStorage.GetAsync(SAVED_PW_KEY);
                    // Serializing yields quoted, escaped JavaScript string literals, so a password
                    // like ab"c becomes "ab\"c" and cannot break the call.
                    var saveSecureCredentialsCall = "setCredentials(" + JsonConvert.SerializeObject(username) + "," + JsonConvert.SerializeObject(password) + ");";
                    webView.Eval(saveSecureCredentialsCall);
                }
            }

            if (e.Url.Equals("https://myaccount.utility.example/") || e.Url.Equals("https://myaccount-uat.utility.example/")) {
                // Ask the user to save login details if they were not prompted.
                if (!await HasSavedCredentials() && canPromptFaceId) {
                    // The result is ignored; success has already stored the typed pair.
                    await CheckBiometrics(true);
                }

                // Tell the review manager that we've logged in and are reviewable (in case we weren't).
                ((App)(Application.Current)).ReviewManager.TrackMyAccountLogin();
            }

            // Tell the idle timer that we're reviewable (even if we weren't on the previous page).
            ((App)(Application.Current)).ReviewManager.ResetIdleTimer();
        }

        /// <summary>
        /// A blank or whitespace-only username counts as nothing stored; the password is not
        /// checked.
        /// </summary>
        private async Task<bool> HasSavedCredentials() {
            var username = await SecureStorage.GetAsync(SAVED_USERNAME_KEY);
            if (string.IsNullOrWhiteSpace(username)) {
                return false;
            }
            return true;
        }

        /*
         * Returns true if biometrics are available AND they've authenticated.
         */
        private async Task<bool> CheckBiometrics(bool initialSave) {
            // When biometrics are unavailable, no prompt appears and the result is false.
            if (await CrossFingerprint.Current.IsAvailableAsync(true)) {
                string message;
                // The message depends on the platform and on whether this is the first save or a
                // later unlock.
                if (Device.RuntimePlatform == Device.Android) {
                    message = (initialSave ? Resources.EnableBiometricsInitialMessageAndroid : Resources.EnableBiometricsMessageAndroid);
                } else {
                    message = (initialSave ? Resources.EnableBiometricsInitialMessageiOS : Resources.EnableBiometricsMessageiOS);
                }

                var faceIdConfig = new AuthenticationRequestConfiguration(Resources.EnableBiometricsTitle, message);
                var result = await CrossFingerprint.Current.AuthenticateAsync(faceIdConfig);

                if (result.Authenticated) {
                    await SaveCredentials();
                }

                return result.Authenticated;
            }
            return false; // Not available
        }

        private async Task SaveCredentials() {
            // Both values must be non-blank or nothing is written, and the fields are cleared
            // either way so a later prompt cannot save stale input.
            if (!string.IsNullOrWhiteSpace(loginUsername) && !string.IsNullOrWhiteSpace(loginPassword)) {
                await SecureStorage.SetAsync(SAVED_USERNAME_KEY, loginUsername);
                await SecureStorage.SetAsync(SAVED_PW_KEY, loginPassword);
            }
            loginUsername = null;
            loginPassword = null;
        }

        private void ClearSavedCredentials() {
            SecureStorage.Remove(SAVED_USERNAME_KEY);
            SecureStorage.Remove(SAVED_PW_KEY);
        }

        // Need to handle going back to the first page in inetSrv correctly
        private void OnBackButtonClicked(object sender, EventArgs e) {
            // currentUrl is set only in OnWebViewNavigated; before the first navigation finishes
            // it is empty, and back goes to the web view's history.
            if (currentUrl.StartsWith("https://secure3.billerweb.com/mlg/inetSrv") ||
                    currentUrl.StartsWith("https://bspuat.metavante.com/mlg/inetSrv")) {
                // On the billing site's first page, back reloads the view model's start address
                // instead of stepping back through the web history.
                if (currentUrl.Contains("firstPage=true")) {
                    webView.Source = new UrlWebViewSource { Url = viewModel.Url };
                    return;
                }
            }
            webView.GoBack();
        }

        /**
         * Called from the login page when user logs in.
         */
        private void OnLoginClicked(string data) {
            // Expects a flat JSON object of strings, e.g. {"username":"a","password":"b"}; a
            // missing key leaves that field null.
            Dictionary<string, string> json = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
            json.TryGetValue(SAVED_USERNAME_KEY, out loginUsername);
            json.TryGetValue(SAVED_PW_KEY, out loginPassword);
        }
    }
}
