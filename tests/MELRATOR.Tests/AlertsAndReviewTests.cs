using System;
using System.Linq;
using Xunit;

namespace MELRATOR.Tests
{
    public class AlertsAndReviewTests : DeviceTest
    {
        [Fact]
        public void APagesActiveAlertShowsUntilTheUserChoosesNotToSeeItAgain()
        {
            var phone = StartApp();

            // Only Home's alert shows on Home, with the service's title and buttons.
            var alert = phone.Dialogs.Single();
            Assert.Equal(("Winter Storm Watch", "More Info", "Don't Show Again"), (alert.Title, alert.Accept, alert.Cancel));
            // "ok" takes the alert's accept button, More Info, which opens the alert's link, as
            // the log line shows.
            Type(phone, "ok");
            Assert.Contains("opened: https://www.citypower.example/storm", Log);

            // Outage Map's alert is not active.
            Type(phone, "tab 3");
            Assert.Empty(phone.Dialogs);

            phone = StartApp();
            Assert.Equal("Winter Storm Watch", phone.Dialogs.Single().Title);
            // "cancel" is "Don't Show Again"; the next start uses the same storage file, since
            // DeviceTest sets it once per test, so no alert shows.
            Type(phone, "cancel");
            Assert.Empty(StartApp().Dialogs);
        }

        [Fact]
        public void TheReviewPromptComesOnceAfterALoginAndTheIdleTime()
        {
            var phone = StartApp();
            Type(phone, "cancel");
            var reviews = phone.App.ReviewManager;
            // Shortened so the one-second wait in Idle easily covers it.
            reviews.IdleTime = TimeSpan.FromMilliseconds(200);
            // Returns as soon as a dialog shows, or after one second with none.
            void Idle() => phone.RunUntil(() => phone.Dialogs.Count > 0, TimeSpan.FromSeconds(1));

            // No login is tracked yet, so the idle time runs out without a prompt.
            reviews.ResetIdleTimer();
            Idle();
            Assert.Empty(phone.Dialogs);

            reviews.TrackMyAccountLogin();
            reviews.ResetIdleTimer();
            // Stopping the timer right after resetting it keeps the idle time from running out, so
            // even with a login there is no prompt.
            reviews.StopIdleTimer();
            Idle();
            Assert.Empty(phone.Dialogs);

            reviews.ResetIdleTimer();
            Idle();
            Assert.Equal(Resources.ReviewPromptTitle, phone.Dialogs.Single().Title);
            Type(phone, "ok");
            Assert.Contains("opened: " + Constants.APP_STORE_URL, Log);

            // The prompt was already answered, so a further idle period gives none.
            reviews.ResetIdleTimer();
            Idle();
            Assert.Empty(phone.Dialogs);
        }
    }
}
