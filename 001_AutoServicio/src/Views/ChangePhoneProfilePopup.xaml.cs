/*
 * Popup page built from compiled XAML that stays open on background taps and hardware back
 * presses, so other code must close it.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePhoneProfilePopup : PopupPage
    {
        public ChangePhoneProfilePopup()
        {
            InitializeComponent();
            CloseWhenBackgroundIsClicked = false;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the popup is not dismissed.
            return true;
        }
    }
}
