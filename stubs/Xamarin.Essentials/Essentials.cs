// Stand-in for Xamarin.Essentials: the device APIs that MELRATOR calls, and only those. The
// registry's 1.8.1 is a reference build whose device calls throw, so here the device is a small
// state (DeviceState) that the phone stand-in and the tests set, Preferences and SecureStorage are
// kept in one file, and what the device opens (a link, a dialer, the maps app) is reported through
// DeviceState.Opened.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The device's state: not part of Xamarin.Essentials, the stand-in's own control surface.
    /// </summary>
    public static class DeviceState
    {
        public static DevicePlatform Platform { get; set; } = DevicePlatform.Android;
        public static string AppVersion { get; set; } = "1.0.0";
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;

        /// <summary>Null while location services are off.</summary>
        public static Location Location { get; set; }
        public static string PostalCode { get; set; }

        /// <summary>The file that keeps Preferences and SecureStorage from one start to the next.</summary>
        public static string StorageFile { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MELRATOR", "device.json");

        /// <summary>Raised with the address of whatever the app asked the device to open.</summary>
        public static event Action<string> Opened;

        internal static void Open(string address) => Opened?.Invoke(address);

        internal static Dictionary<string, string> Read(string store)
        {
            var all = File.Exists(StorageFile)
                ? JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(StorageFile))
                : null;
            return all != null && all.TryGetValue(store, out var values) ? values : new Dictionary<string, string>();
        }

        internal static void Write(string store, Action<Dictionary<string, string>> change)
        {
            lock (typeof(DeviceState))
            {
                var all = File.Exists(StorageFile)
                    ? JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(StorageFile))
                    : new Dictionary<string, Dictionary<string, string>>();
                if (!all.TryGetValue(store, out var values))
                {
                    all[store] = values = new Dictionary<string, string>();
                }
                change(values);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(StorageFile)));
                File.WriteAllText(StorageFile, JsonConvert.SerializeObject(all));
            }
        }
    }

    public enum DistanceUnits { Kilometers, Miles }

    public class Location
    {
        public Location() { }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public Location(Location point) : this(point.Latitude, point.Longitude) { }

        public double Latitude { get; set; }
        public double Longitude { get; set; }

        /// <summary>Great-circle distance on a sphere of the earth's mean radius.</summary>
        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units)
        {
            const double earthRadiusKm = 6371.0;
            double Radians(double degrees) => degrees * Math.PI / 180.0;
            var dLat = Radians(locationEnd.Latitude - locationStart.Latitude);
            var dLon = Radians(locationEnd.Longitude - locationStart.Longitude);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                    Math.Cos(Radians(locationStart.Latitude)) * Math.Cos(Radians(locationEnd.Latitude)) *
                    Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            var km = earthRadiusKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return units == DistanceUnits.Miles ? km / 1.609344 : km;
        }
    }

    public class Placemark
    {
        public Location Location { get; set; }
        public string PostalCode { get; set; }
        public string FeatureName { get; set; }
        public string Thoroughfare { get; set; }
    }

    public class MapLaunchOptions
    {
        public string Name { get; set; }
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException(string message) : base(message) { }
    }

    public static class Geolocation
    {
        /// <summary>Like the device, throws when location services are off.</summary>
        public static Task<Location> GetLocationAsync()
        {
            if (DeviceState.Location == null)
            {
                throw new FeatureNotEnabledException("Location services are not enabled on the device.");
            }
            return Task.FromResult(new Location(DeviceState.Location));
        }
    }

    public static class Geocoding
    {
        /// <summary>The device's geocoder: the device's postal code for the point it is at.</summary>
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(Location location)
        {
            // Only Location and PostalCode are filled in, and the postal code is
            // DeviceState.PostalCode whatever point is passed, so FeatureName and Thoroughfare
            // stay null. Xamarin.Essentials reverse-geocodes the point and can return several
            // placemarks.
            var placemark = new Placemark { Location = new Location(location), PostalCode = DeviceState.PostalCode };
            return Task.FromResult<IEnumerable<Placemark>>(new[] { placemark });
        }
    }

    public static class Map
    {
        public static Task OpenAsync(Location location, MapLaunchOptions options)
        {
            DeviceState.Open($"maps: {options?.Name} ({location.Latitude}, {location.Longitude})");
            return Task.CompletedTask;
        }

        public static Task OpenAsync(Placemark placemark, MapLaunchOptions options)
        {
            DeviceState.Open($"maps: {options?.Name}, {placemark.Thoroughfare} ({placemark.Location.Latitude}, {placemark.Location.Longitude})");
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task<bool> TryOpenAsync(string uri)
        {
            // This always returns true after handing the address to DeviceState.Opened.
            // Xamarin.Essentials returns false when no app on the device can open the address.
            DeviceState.Open(uri);
            return Task.FromResult(true);
        }
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => DeviceState.NetworkAccess;
    }

    public static class Preferences
    {
        public static string Get(string key, string defaultValue) =>
            DeviceState.Read("preferences").TryGetValue(key, out var value) ? value : defaultValue;

        public static bool Get(string key, bool defaultValue) => bool.Parse(Get(key, defaultValue.ToString()));

        public static void Set(string key, string value) => DeviceState.Write("preferences", values => values[key] = value);

        public static void Set(string key, bool value) => Set(key, value.ToString());
    }

    /// <summary>
    /// Values go into the same JSON file as Preferences, under the store name "secure".
    /// Xamarin.Essentials instead encrypts them with the platform's keystore or keychain.
    /// </summary>
    public static class SecureStorage
    {
        public static Task<string> GetAsync(string key) =>
            Task.FromResult(DeviceState.Read("secure").TryGetValue(key, out var value) ? value : null);

        public static Task SetAsync(string key, string value)
        {
            DeviceState.Write("secure", values => values[key] = value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            var removed = false;
            DeviceState.Write("secure", values => removed = values.Remove(key));
            return removed;
        }
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string _name;

        DevicePlatform(string name) => _name = name;

        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public bool Equals(DevicePlatform other) => _name == other._name;
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
        public override int GetHashCode() => _name?.GetHashCode() ?? 0;
        public override string ToString() => _name;
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DeviceState.Platform;
    }

    public static class VersionTracking
    {
        public static string CurrentVersion => DeviceState.AppVersion;
    }
}
