/*
 * Map that keeps a list of office pins and re-raises pin selections as OnPinClicked, carrying the
 * selected office's details. DidSelectPin passes the map itself as sender, not the caller that
 * reported the selection.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms.Maps;
using Xamarin.Forms;
using MELRATOR.Models;

namespace MELRATOR.Controls
{
    public class OfficeDetailClickedEventArgs : EventArgs
    {
        public OfficeDetailClickedEventArgs(OfficeDetail office)
        {
            this.OfficeDetail = office;
        }

        public OfficeDetail OfficeDetail { get; set; }
    }

    public class OfficeDetailMap : Xamarin.Forms.Maps.Map
    {
        public List<OfficeDetailPin> OfficeDetailPins { get; set; }

        public delegate void OnPinClickedHandler(object sender, OfficeDetailClickedEventArgs e);

        public event OnPinClickedHandler OnPinClicked;

        public OfficeDetailMap()
        {
            // Starts empty so pins can be added without a null check.
            this.OfficeDetailPins = new List<OfficeDetailPin>();
        }

        public void DidSelectPin(object sender, OfficeDetailClickedEventArgs e)
        {
            // With no subscribers the selection is ignored.
            if (this.OnPinClicked != null)
            {
                this.OnPinClicked(this, e);
            }
        }
    }
}
