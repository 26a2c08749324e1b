/*
 * Map that re-raises pin selections as OnPinClicked with the place details, sending itself as
 * sender; unlike OfficeDetailMap it keeps no pin list.
 */
using Xamarin.Forms.Maps;

namespace MELRATOR.Controls
{
    public class PlaceDetailMap : Xamarin.Forms.Maps.Map
    {
        public delegate void OnPinClickedHandler(object sender, PlaceDetailClickedEventArgs e);

        public event OnPinClickedHandler OnPinClicked;

        public void DidSelectPin(object sender, PlaceDetailClickedEventArgs e)
        {
            // Selections with no subscribers are dropped.
            if (this.OnPinClicked != null)
            {
                this.OnPinClicked(this, e);
            }
        }
    }
}
