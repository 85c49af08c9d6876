/*
 * One entry of the existing-customer drawer or footer. MainViewModel fills its Icon, Title and
 * PageName, and NavigateCommand runs Navigate. Navigate closes App.Master's drawer and then, based
 * on PageName, replaces the detail page, logs out, or stores a fresh view model on the shared
 * MainViewModel and pushes the matching page onto the detail navigation stack.
 */
using System.Windows.Input;
using AutoServicio.Views;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace AutoServicio.ViewModels
{
    public class MenuItemViewModel : BaseViewModel
    {
        public string Icon { get; set; }
        public string Title { get; set; }
        public string PageName { get; set; }

        public MenuItemViewModel()
        {
        }

        public ICommand NavigateCommand
        {
            get { return new RelayCommand(Navigate); }
        }

        #region Methods 
        /// <summary>
        /// PageName must match a case label exactly, and an unmatched name only closes the drawer.
        /// Page pushes are not awaited, so the command returns before navigation finishes.
        /// </summary>
        private void Navigate()
        {
            App.Master.IsPresented = false;
            //AQUI ESTAMOS RELACIONANDOLOS
            switch (PageName)
            {
                // Unlike the other entries, the home page replaces Detail instead of pushing onto
                // it, which drops every pushed page.
                case "CustomerPage":
                var instance = MainViewModel.GetInstance();
                    instance.Customer = new CustomerViewModel();
                    App.Master.Detail = new NavigationPage(new CustomerPage());
                    break;
                // Clearing Settings.Token makes the next Login request a new token. App.Master is
                // nulled only after its drawer was closed at the top of this method.
                case "LoginPage":
                    //AQUI ESTAMOS CERRANDO LA SESION
                      MainViewModel mainviewmodel = MainViewModel.GetInstance();

                    mainviewmodel.Token.AccessToken = string.Empty;
                    Helpers.Settings.Token = string.Empty;
                    App.Master = null;                    

                    //AQUI RESETEAMOS LOS VIEWMODELS
                    mainviewmodel.Login = new LoginViewModel();

                    //AQUI LLAMAMOS A LAS VIEWS PARA QUE VUELVA A INSTANCIAR
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                    break;
                case "PayBillPage":
                  // Each page case stores a fresh view model on the shared MainViewModel before
                  // the page is created. This replaces the one from any earlier visit.
                  MainViewModel.GetInstance().PayBill = new PayBillViewModel();
                    App.Master.Detail.Navigation.PushAsync(new PayBillPage());
                    break;
                case "CreditCardListPage":
                    MainViewModel.GetInstance().CreditCardList = new CreditCardListViewModel();
                    App.Master.Detail.Navigation.PushAsync(new CreditCardListPage());

                    break;
                case "RechargePage":
                    MainViewModel instance1 = MainViewModel.GetInstance();
                    // CustomerData is the object Login creates on the existing-customer path. The
                    // subscription call runs before RechargePageViewModel is built.
                    instance1.CustomerData.getSubcripcionList();
                    instance1.Recharge = new RechargePageViewModel();
                    App.Master.Detail.Navigation.PushAsync(new RechargePage());

                    break;
                case "DataUsagePage":

                    MainViewModel.GetInstance().DataUsage = new DataUsageViewModel();
                    App.Master.Detail.Navigation.PushAsync(new DataUsagePage());

                    break;
                // Both tabbed pages get new Invoice and Balance view models. The two cases differ
                // only in which page is pushed.
                case "InvoiceTabbedPage":
                    MainViewModel MainInstance = MainViewModel.GetInstance();
                    MainInstance.Invoice = new InvoiceViewModel();
                    MainInstance.Balance = new BalanceViewModel();

                    App.Master.Detail.Navigation.PushAsync(new InvoiceTabbedPage());

                    break;
                case "BalanceTabbedPage":
                    MainViewModel Main = MainViewModel.GetInstance();
                    Main.Balance = new BalanceViewModel();
                    Main.Invoice = new InvoiceViewModel();
                    App.Master.Detail.Navigation.PushAsync(new BalanceTabbedPage());
                    break;
                case "MasterPageNewCustomerDetail":
                    MainViewModel.GetInstance().NewProductList=new NewProductViewModel();
                    App.Master.Detail.Navigation.PushAsync(new MasterPageNewCustomerDetail());
                    break;
                case "PerfilPage":
                    MainViewModel.GetInstance().Perfil = new PerfilViewModel();
                    App.Master.Detail.Navigation.PushAsync(new PerfilPage());
                    break;

            }
        }
        #endregion
    }
}
