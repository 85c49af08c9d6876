using AutoServicio.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        #region Properties
        public static MasterPage Master { get; set; }

        public static MasterPageNewCustomer MasterPageNewCustomer { get; set; }

        public static NavigationPage Navigator { get; set; }
        #endregion

        #region Constructors
        public App()
        {
            InitializeComponent();
            this.MainPage = new NavigationPage(new LoginPage());
        }
        #endregion
    }
}
