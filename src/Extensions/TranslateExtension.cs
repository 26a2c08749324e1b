/*
 * XAML markup extension that uses its Text as a key into the app's resources, resolved for the
 * current culture.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MELRATOR.Extensions
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // With no key set, null is returned without a lookup; an unknown key also yields null
            // from GetString.
            if (Text == null)
            {
                return null;
            }

            return Resources.ResourceManager.GetString(Text, CultureInfo.CurrentCulture);
        }
    }
}
