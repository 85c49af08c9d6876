/*
 * Maps a bound value to one of three configurable objects of type T. Null or empty text gives
 * NullObject, text exactly "True" (as a true bool prints) gives TrueObject, and anything else
 * gives FalseObject. ConvertBack reports whether the value equals TrueObject.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AutoServicio.Helpers.ObjectConverter
{
    public class BooleanToObjectConverter<T> : IValueConverter
    {

        public T FalseObject { get; set; }
        public T TrueObject { get; set; }
        public T NullObject { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (String.IsNullOrEmpty(value?.ToString()))
            {
                return NullObject;
            }
            else
            {
                return value.ToString().Equals("True") ? TrueObject : FalseObject;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((T)value).Equals(TrueObject);
        }

    }
}
