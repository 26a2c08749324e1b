/*
 * Xamarin.Forms content page whose layout is defined in XAML.
 */
using Xamarin.Forms;

namespace MELRATOR.Views
{
    public partial class MyOutagePage : ContentPage
    {
        public MyOutagePage()
        {
            // Named XAML controls stay null until this runs.
            InitializeComponent();
        }
    }
}
