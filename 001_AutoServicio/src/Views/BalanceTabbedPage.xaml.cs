/*
 * Code-behind for a XAML tabbed page whose constructor only loads its compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BalanceTabbedPage : TabbedPage
    {
        public BalanceTabbedPage()
        {
            InitializeComponent();
        }
    }
}
