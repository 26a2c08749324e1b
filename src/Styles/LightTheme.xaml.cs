/*
 * Resource dictionary whose entries are loaded from its compiled XAML at construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MELRATOR.Styles
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LightTheme : ResourceDictionary
	{
		public LightTheme()
		{
			InitializeComponent();
		}
	}
}
