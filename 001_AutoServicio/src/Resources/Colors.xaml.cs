/*
 * Code-behind for a XAML resource dictionary, whose compiled entries InitializeComponent loads at
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Colors : ResourceDictionary
    {
        public Colors()
        {
            InitializeComponent();
        }
    }
}
