/*
 * Code-behind of a content page that only loads its compiled XAML layout when created.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataUsageRechargeInPendingApplyPage : ContentPage
    {
        public DataUsageRechargeInPendingApplyPage()
        {
            InitializeComponent();
        }
    }
}
