/*
 * Code-behind for a Xamarin.Forms page whose layout is compiled from the paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataUsagePage : ContentPage
    {
        public DataUsagePage()
        {
            InitializeComponent();
        }
    }
}
