/*
 * A one-way binding converter that turns a value into true only when it is a string with visible
 * characters.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MELRATOR.ValueConverters
{
    public class StringNullOrEmptyBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-string values become null through the cast and so yield false, as do "" and
            // whitespace-only strings.
            return !String.IsNullOrWhiteSpace(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding back from the bool to a string is not supported and throws.
            throw new NotSupportedException();
        }
    }
}
