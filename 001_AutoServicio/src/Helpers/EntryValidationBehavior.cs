/*
 * Marks an entry as valid or invalid each time it loses focus. The focus handler is hooked up on
 * attach and removed on detach. It stores the subclass's Validate result in the read-only bindable
 * IsValid, as a string.
 */
using Xamarin.Forms;

namespace AutoServicio.Helpers
{
    /// <summary>
    /// Sets IsValid to "True", "False" or empty when the entry loses focus, as
    /// ConfirmPasswordBehavior does for the confirmation; each behaviour says what is valid.
    /// </summary>
    public abstract class EntryValidationBehavior : Behavior<Entry>
    {
        /// <summary>
        /// Only code holding this key can set the value, so bindings can read IsValid but cannot
        /// write it; it stays empty until the first unfocus.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(string), typeof(EntryValidationBehavior), string.Empty);

        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        public string IsValid
        {
            get { return (string)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        protected abstract bool Validate(string text);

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
            // Empty or null text skips Validate and leaves "", so a blank field counts as neither;
            // otherwise bool.ToString gives "True" or "False".
            IsValid = string.IsNullOrEmpty(text) ? string.Empty : Validate(text).ToString();
        }
    }
}
