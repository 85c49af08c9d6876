/*
 * Tabbed invoice page built from compiled XAML, opening on its second tab.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvoiceTabbedPage : TabbedPage
    {
        public InvoiceTabbedPage()
        {
            InitializeComponent();

            // Children is filled by InitializeComponent, so this must come after it.
            CurrentPage = Children[1];
        }
	}
}
