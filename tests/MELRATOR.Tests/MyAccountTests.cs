/*
 * Checks the My Account web login: credentials the sign-in page posts back are kept in secure
 * storage only after the fingerprint dialog is accepted, saved ones are filled into the page by
 * script after the same check, and loading the logout page removes them. Also checks that
 * MyAccountViewModel.Load fails without network access while the tab still answers taps.
 */
using System.Threading.Tasks;
using MELRATOR.Services;
using MELRATOR.ViewModels;
using Xamarin.Essentials;
using Xunit;

namespace MELRATOR.Tests
{
    public class MyAccountTests : DeviceTest
    {
        const string SIGN_IN = "web https://sso.utility.example/sso/module.php/core/loginuserpass.php";
        const string ACCOUNT = "web https://myaccount.utility.example/";

        [Theory]
        [InlineData("ok", "ann", "pw1")]
        [InlineData("cancel", null, null)]
        public async Task LoginDetailsAreSavedOnlyAfterTheBiometricCheck(string answer, string savedUsername, string savedPassword)
        {
            var phone = StartApp();
            // Home's alert, then My Account's offer to save, before any login was sent.
            Type(phone, "cancel", "tab 2", "cancel", SIGN_IN);
            // Loading the sign-in page runs a script that calls back into C#; this is how the
            // form's fields reach the app.
            Assert.Contains(Log, line => line.StartsWith("script: ") && line.Contains("invokeCSharpAction"));

            // The post command sends the form as JSON through that callback; the account page
            // loading next is what brings up the fingerprint dialog.
            Type(phone, "post {\"username\":\"ann\",\"password\":\"pw1\"}", ACCOUNT);
            Assert.Equal("fingerprint", Assert.Single(phone.Dialogs).Kind);
            Type(phone, answer);

            // With "ok" both keys hold the posted values; with "cancel" neither key exists, so
            // GetAsync gives null.
            Assert.Equal(savedUsername, await SecureStorage.GetAsync("username"));
            Assert.Equal(savedPassword, await SecureStorage.GetAsync("password"));
        }

        [Fact]
        public async Task SavedDetailsAreFilledInAfterTheBiometricCheckAndLogoutForgetsThem()
        {
            await SecureStorage.SetAsync("username", "ann");
            // The quote in the password checks escaping: inside the script's string literal it
            // must appear as \".
            await SecureStorage.SetAsync("password", "p\"w1");
            var phone = StartApp();

            Type(phone, "cancel", "tab 2", SIGN_IN, "ok");
            Assert.Contains("script: setCredentials(\"ann\",\"p\\\"w1\");", Log);

            Type(phone, "web https://myaccount.utility.example/logoutpre");
            Assert.Null(await SecureStorage.GetAsync("username"));
            Assert.Null(await SecureStorage.GetAsync("password"));
        }

        [Fact]
        public async Task LoadNeedsTheInternet()
        {
            Assert.True(await new MyAccountViewModel(new WebApi()).Load());

            // Only network access changes and the server still runs, so the false comes from the
            // app's own connectivity check.
            DeviceState.NetworkAccess = NetworkAccess.None;
            Assert.False(await new MyAccountViewModel(new WebApi()).Load());

            // No page has loaded, and the back button still answers.
            var phone = StartApp();
            Type(phone, "cancel", "tab 2", "ok", "tap 1");
            // No "app error" line means none of these taps made the app throw.
            Assert.DoesNotContain(Log, line => line.StartsWith("app error"));
        }
    }
}
