/*
 * Map with a bindable outage-details property and an event that re-raises info-window selections
 * with the selected outage section. DidSelectOutageInfoWindow sends the map itself as sender.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using MELRATOR.Models;

namespace MELRATOR.Controls
{
    public class OutageMap : Map
    {
        public delegate void OnOutageInfoWindowSelectedHandler(object sender, OutageSectionDetailClickedEventArgs e);

        /// <summary>
        /// This default response object is created once and shared by every map that never sets the
        /// property.
        /// </summary>
        public static readonly BindableProperty OutageDetailsProperty = BindableProperty.Create(propertyName: nameof(OutageDetails), returnType: typeof(OutageDetailsResponse), declaringType: typeof(OutageMap), defaultValue: new OutageDetailsResponse());

        public event OnOutageInfoWindowSelectedHandler OnOutageInfoWindowSelected;

        public OutageMap()
        {
        }

        public OutageDetailsResponse OutageDetails
        {
            get { return (OutageDetailsResponse)GetValue(OutageDetailsProperty); }
            set { SetValue(OutageDetailsProperty, value); }
        }

        public void DidSelectOutageInfoWindow(object sender, OutageSectionDetailClickedEventArgs e)
        {
            // With no subscribers the selection is ignored.
            if (this.OnOutageInfoWindowSelected != null)
            {
                this.OnOutageInfoWindowSelected(this, e);
            }
        }
    }
}
