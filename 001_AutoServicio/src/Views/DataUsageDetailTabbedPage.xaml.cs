/*
 * Code-behind for a page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataUsageDetailTabbedPage
    {
        public DataUsageDetailTabbedPage()
        {
            // Creates the elements declared in the XAML.
            InitializeComponent();
        }
    }
}
