/*
 * One entry of the new-customer drawer. MainViewModel.LoadMenuNewCustomer sets its Icon, Title and
 * PageName, and NavigateCommand runs Navigate. Navigate closes App.MasterPageNewCustomer's drawer
 * and acts on PageName.
 */
using AutoServicio.Views;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using Xamarin.Forms;

namespace AutoServicio.ViewModels
{
    public class MenuItemNewCustomerViewModel
    {
        public string Icon { get; set; }
        public string Title { get; set; }
        public string PageName { get; set; }

        public MenuItemNewCustomerViewModel()
        {
        }

        /// <summary>
        /// Each read builds a new RelayCommand bound to this entry's Navigate.
        /// </summary>
        public ICommand NavigateCommand
        {
            get { return new RelayCommand(Navigate); }
        }

        #region Methods 
        /// <summary>
        /// Only CustomerPage, LoginPage and PerfilPage change the page. Any other PageName just
        /// closes the drawer and leaves Detail as it is.
        /// </summary>
        private void Navigate()
        {
            App.MasterPageNewCustomer.IsPresented = false;
            //AQUI ESTAMOS RELACIONANDOLOS
            switch (PageName)
            {
                case "CustomerPage":
                    MainViewModel.GetInstance();
                    // Replacing Detail with a new NavigationPage drops any pages pushed on top of
                    // the previous detail.
                    App.MasterPageNewCustomer.Detail = new NavigationPage(new MasterPageNewCustomerDetail());
                    break;
                case "LoginPage":
                    //AQUI ESTAMOS CERRANDO LA SESION
                    MainViewModel mainviewmodel = MainViewModel.GetInstance();

                    // Both token copies are cleared, so the next Login asks the API for a new
                    // token instead of reusing the saved one.
                    mainviewmodel.Token.AccessToken = string.Empty;
                    Helpers.Settings.Token = string.Empty;

                    //AQUI ESTAMOS DESTRUYENDO LAS PROPIEDADES PARA QUE VUELVAN A CARGAR SUS DATA
                    App.Master = null;
                    // Both shell references are nulled, because a logged-out user may log back in
                    // to either shell.
                    App.MasterPageNewCustomer = null;

                    //AQUI RESETEAMOS LOS VIEWMODELS
                    mainviewmodel.Login = new LoginViewModel();

                    //AQUI LLAMAMOS A LAS VIEWS PARA QUE VUELVA A INSTANCIAR
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                    break;
                case "PayBillPage":
                    
                    break;
                case "CreditCardListPage":

                    break;
                case "RechargePage":
                    

                    break;
                case "DataUsagePage":


                    break;
                case "InvoiceTabbedPage":
                   
                    break;
                case "BalanceTabbedPage":
                 

                    break;
                case "PerfilPage":
                    // The profile view model is set before the page is pushed. The push is not
                    // awaited.
                    MainViewModel.GetInstance().PerfilNewCustomer = new PerfilNewCustomerViewModel();
                    App.MasterPageNewCustomer.Detail.Navigation.PushAsync(new PerfilNewCustomerPage());
                    break;

            }
        }
        #endregion
    }
}
