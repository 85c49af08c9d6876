/*
 * Popup page from Rg.Plugins.Popup that builds its compiled XAML layout and stays open when the
 * background outside it is tapped.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerWindPopup : PopupPage
    {
        public CustomerWindPopup()
        {
            InitializeComponent();
            CloseWhenBackgroundIsClicked = false;
        }
    }
}
