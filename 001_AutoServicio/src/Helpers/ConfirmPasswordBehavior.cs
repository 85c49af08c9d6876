/*
 * Checks a confirmation Entry against another Entry each time the attached Entry loses focus, and
 * publishes the result in the read-only bindable string IsValid. The value is "True" or "False"
 * (from bool.ToString), or empty when the attached Entry has no text. CompareToEntry must be set
 * before focus first leaves the attached Entry, because the handlers read its Text directly.
 */
using System;
using Xamarin.Forms;

namespace AutoServicio.Helpers
{
    /// <summary>
    /// Clase que permite sobreescribir los métodos de entry password de xamarin forms.
    /// </summary>
    public class ConfirmPasswordBehavior : Behavior<Entry>
    {
        /// <summary>
        /// The key is private, so only this class can write IsValid. The default empty string means
        /// no verdict has been given yet.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(string), typeof(ConfirmPasswordBehavior), string.Empty);

        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        /// <summary>
        /// One-way bindable property that holds the other Entry whose Text is compared with the
        /// attached one.
        /// </summary>
        public static readonly BindableProperty CompareToEntryProperty = BindableProperty.Create("CompareToEntry", typeof(Entry), typeof(ConfirmPasswordBehavior), null, BindingMode.OneWay, null, null);

        public Entry CompareToEntry
        {
            get
            {
                return (Entry)GetValue(CompareToEntryProperty);
            }

            set
            {
                SetValue(CompareToEntryProperty, value);
            }
        }

        public string IsValid
        {
            get
            {
                return (string)GetValue(IsValidProperty);
            }

            private set
            {
                SetValue(IsValidPropertyKey, value);
            }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            // Paired with the removal in OnDetachingFrom, so the handler does not stay on the
            // Entry after the behavior is detached.
            bindable.Unfocused += Entry_Unfocused;
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.Unfocused -= Entry_Unfocused;
            base.OnDetachingFrom(bindable);
        }

        private void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            string secondEntryText = CompareToEntry.Text;
            string firstEntryText = e.NewTextValue;
            IsValid = (((!string.IsNullOrEmpty(secondEntryText)) && secondEntryText.Equals(firstEntryText)).ToString());
        }

        private void Entry_Unfocused(object sender, FocusEventArgs e)
        {
            string secondEntryText = CompareToEntry.Text;
            string firstEntryText = ((Entry)sender).Text;

            // An empty or null attached text clears the verdict instead of reporting "False".
            if (string.IsNullOrEmpty(firstEntryText))
            {
                IsValid = string.Empty;
                return;
            }

            // string.Equals is an ordinal, case-sensitive comparison. For example, "abc" against
            // "abc" gives "True", and "abc" against "ABC" or against an empty CompareToEntry gives
            // "False".
            IsValid = (((!string.IsNullOrEmpty(secondEntryText)) && secondEntryText.Equals(firstEntryText)).ToString());
        }
    }
}
