/*
 * Converts to true for any non-null value and false for null. ConvertBack throws
 * NotSupportedException, so the converter serves one-way bindings only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AutoServicio.Helpers.ObjectConverter
{
    public class NullToBooleanConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { throw new NotSupportedException(); }


    }
}
