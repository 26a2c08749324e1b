// Stand-in for Xamarin.Forms.Maps: the map view, its pins and the region types that MELRATOR
// uses. Drawing the map is the platform's part; the phone stand-in shows the pins and clicks them.
using System;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    public enum MapType { Street }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        const double MetersPerMile = 1609.344;

        public Distance(double meters) => Meters = meters;

        public double Meters { get; }

        public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);
    }

    public class MapSpan
    {
        const double MetersPerDegreeLatitude = 111320;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        public static MapSpan FromCenterAndRadius(Position position, Distance radius)
        {
            var latitudeDegrees = 2 * radius.Meters / MetersPerDegreeLatitude;
            var longitudeDegrees = latitudeDegrees / Math.Cos(position.Latitude * Math.PI / 180);
            return new MapSpan(position, latitudeDegrees, longitudeDegrees);
        }
    }

    /// <summary>
    /// Empty in this stub, unlike Xamarin.Forms, whose PinClickedEventArgs carries HideInfoWindow,
    /// which the platform reads after MarkerClicked to decide whether the pin's info window stays
    /// open.
    /// </summary>
    public class PinClickedEventArgs : EventArgs
    {
    }

    public class Pin : Element
    {
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(Pin));
        public static readonly BindableProperty AddressProperty = BindableProperty.Create(nameof(Address), typeof(string), typeof(Pin));
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(Position), typeof(Pin), default(Position));

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public string Address
        {
            get => (string)GetValue(AddressProperty);
            set => SetValue(AddressProperty, value);
        }

        public Position Position
        {
            get => (Position)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public event EventHandler<PinClickedEventArgs> MarkerClicked;

        /// <summary>The platform calls this when the user taps the pin's marker.</summary>
        public void SendMarkerClick()
        {
            MarkerClicked?.Invoke(this, new PinClickedEventArgs());
        }
    }

    public class Map : View
    {
        public static readonly BindableProperty MapTypeProperty = BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);
        public static readonly BindableProperty IsShowingUserProperty = BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);

        public MapType MapType
        {
            get => (MapType)GetValue(MapTypeProperty);
            set => SetValue(MapTypeProperty, value);
        }

        public bool IsShowingUser
        {
            get => (bool)GetValue(IsShowingUserProperty);
            set => SetValue(IsShowingUserProperty, value);
        }

        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan)
        {
            // This stub sets VisibleRegion at once, unlike Xamarin.Forms, where MoveToRegion only
            // records the move and messages the renderer, and VisibleRegion changes when the
            // platform reports the region it shows.
            VisibleRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));
        }
    }
}
