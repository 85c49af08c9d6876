/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditCardUpdatePage : ContentPage
    {
        public CreditCardUpdatePage()
        {
            // Builds the controls declared in the XAML; they do not exist before this call.
            InitializeComponent ();
        }
    }
}
