/*
 * Event data holding the place details for a selected pin, raised by PlaceDetailMap.
 */
using System;
using MELRATOR.Models;

namespace MELRATOR.Controls
{
    public class PlaceDetailClickedEventArgs : EventArgs
    {
        public PlaceDetailClickedEventArgs(PlaceDetail place)
        {
            this.PlaceDetail = place;
        }

        public PlaceDetail PlaceDetail { get; set; }
    }
}
