/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in build-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PerfilPage : ContentPage
    {
        #region Constructors
        public PerfilPage()
        {
            // Creates the XAML-declared controls, which don't exist before this call.
            InitializeComponent();
        }

        #endregion
    }
}
