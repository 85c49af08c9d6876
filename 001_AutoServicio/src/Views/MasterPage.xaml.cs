/*
 * Builds the master-detail shell from XAML and publishes it and its Navigator element through
 * static App fields for other code to reach.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPage : MasterDetailPage
    {
        public MasterPage()
        {
            InitializeComponent();
            App.Navigator = Navigator;
            App.Master = this;
        }
    }
}
