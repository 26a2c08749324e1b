using System;
using Xamarin.Essentials;

namespace MELRATOR
{
    public static class Constants
    {
        /// <summary>
        /// Used when the device cannot give its own location.
        /// </summary>
        public static readonly Location DEFAULT_LOCATION = new Location(35.1175, -89.971107);

        public const string DEFAULT_ZIP_CODE = "38103";

        /// <summary>
        /// Shared secret the mobile services check each request's digest against.
        /// </summary>
        public const string MOBILE_HASH = "YOUR_MOBILE_HASH";

        /// <summary>
        /// The environment variable lets a run point the app at another server, such as a local
        /// one; read on each call so that the setting can change while the app runs.
        /// </summary>
        public static string MOBILE_SERVICES_URL =>
            Environment.GetEnvironmentVariable("MELRATOR_MOBILE_SERVICES_URL")
            ?? "https://mobile-services.example/mobile/account_lookup/get_mobile_info.php";

        /// <summary>
        /// The app's page in the store, where the review prompt sends the user.
        /// </summary>
        public const string APP_STORE_URL = "https://apps.utility.example/melrator";
    }
}
