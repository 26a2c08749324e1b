/*
 * Xamarin.Forms page code-behind whose constructor only builds the layout declared in its XAML.
 */
using PanCardView;

using Xamarin.Forms;

namespace MELRATOR.Views {
	public partial class PaymentArrangementsPage : ContentPage {

		public PaymentArrangementsPage () {
			InitializeComponent ();
		}
	}
}
