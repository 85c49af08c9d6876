using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace AutoServicio.Helpers
{
    /// <summary>
    /// Sets IsValid to "True", "False" or empty when the password entry loses focus: at least
    /// eight characters with an upper-case letter, a lower-case letter and a number, as the
    /// registration page's message asks.
    /// </summary>
    public class PasswordValidationBehavior : Behavior<Entry>
    {
        private const string passwordRegex = @"^(?=.*[a-z])(?=.*[A-Z])(?=.*\d).{8,}$";

        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(string), typeof(PasswordValidationBehavior), string.Empty);

        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        public string IsValid
        {
            get { return (string)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.Unfocused += Entry_Unfocused;
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.Unfocused -= Entry_Unfocused;
            base.OnDetachingFrom(bindable);
        }

        private void Entry_Unfocused(object sender, FocusEventArgs e)
        {
            string text = ((Entry)sender).Text;
            IsValid = string.IsNullOrEmpty(text) ? string.Empty : Regex.IsMatch(text, passwordRegex).ToString();
        }
    }
}
