/*
 * Tabbed page type that adds no members beyond TabbedPage itself.
 */
using Xamarin.Forms;

namespace MELRATOR.Controls
{
    public class BottomNavTabPage : TabbedPage
    {
        public BottomNavTabPage()
        {
        }
    }
}
