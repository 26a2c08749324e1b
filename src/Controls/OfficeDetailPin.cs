/*
 * Map pin that carries the office details it represents, linking a selected pin to its office.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using MELRATOR.Models;

namespace MELRATOR.Controls
{
    public class OfficeDetailPin : Xamarin.Forms.Maps.Pin
    {
        public OfficeDetailPin()
        {
        }

        /// <summary>Office Detail</summary>
        public OfficeDetail OfficeDetail { get; set; }
    }
}
