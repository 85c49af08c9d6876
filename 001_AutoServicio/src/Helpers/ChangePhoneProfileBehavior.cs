using AutoServicio.Views;

using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace AutoServicio.Helpers
{
    /// <summary>
    /// Opens the phone change popup when the attached label gets focus.
    /// </summary>
    public class ChangePhoneProfileBehavior : Behavior<Label>
    {
        /// <summary>
        /// Al adherir una conducta.
        /// </summary>
        /// <param name="bindable">Objeto adherido.</param>
        protected override void OnAttachedTo(BindableObject bindable)
        {
            (bindable as Label).Focused += Entry_Focused;
        }

        private void Entry_Focused(object sender, FocusEventArgs e)
        {
            // Not awaited, so push failures are not observed here and repeated focus may push
            // several popups.
            PopupNavigation.Instance.PushAsync(new ChangePhoneProfilePopup(), true);
        }

        /// <summary>
        /// Al desacoplar una conducta.
        /// </summary>
        /// <param name="bindable">El objeto unido.</param>
        protected override void OnDetachingFrom(BindableObject bindable)
        {
            (bindable as Label).Focused -= Entry_Focused;
        }
    }
}
