using Xamarin.Forms;
using Xamarin.Forms.Xaml;



// Learn more about making custom code visible in the Xamarin.Forms previewer
// by visiting https://aka.ms/xamarinforms-previewer
namespace AutoServicio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPageNewCustomer : MasterDetailPage
    {
        public MasterPageNewCustomer()
        {
            InitializeComponent();
            // InitializeComponent must run first; it creates the Navigator field from the XAML, so
            // it would be null before that.
            App.Navigator = Navigator;
            // Each new instance overwrites both static references, so the app always targets the
            // latest one.
            App.MasterPageNewCustomer = this;
        }
    }
}
