/*
 * Code-behind of a Rg.Plugins.Popup page whose constructor only loads its compiled XAML layout.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPopupView : PopupPage
    {
        public ForgotPasswordPopupView()
        {
            InitializeComponent();
        }
    }
}
