/*
 * Content page type that adds no members beyond ContentPage itself.
 */
using Xamarin.Forms;

namespace MELRATOR.Controls
{
    public class ContentPageTheme : ContentPage
    {
        public ContentPageTheme()
        {
        }
    }
}
