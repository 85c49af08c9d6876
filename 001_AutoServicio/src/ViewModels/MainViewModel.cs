/*
 * Holds app-wide state in one shared object. This includes the token and claims filled in by
 * login, the API configuration, the drawer menus, and one slot per screen view model; menu
 * navigation and login replace those slots with fresh instances before a page is shown.
 * GetInstance returns the stored object, or builds one when there is none yet, and the constructor
 * stores itself as that object. The constructor also creates the login view model and
 * configuration and fills the three menu collections. Their PageName values are the keys that the
 * menu items' Navigate methods switch on.
 */
namespace AutoServicio.ViewModels
{
    using AutoServicio.Helpers;
    using AutoServicio.Models;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class MainViewModel : BaseViewModel
    {
        #region Attributes
        /// <summary>
        /// Backing fields for the properties that go through BaseViewModel.SetValue. The other
        /// members are plain auto-properties.
        /// </summary>
        private List<SuscriptionViewModel> suscriptionList;
        List<BankViewModel> getBankList;
        List<PersonAccountViewModel> personAccountsList;
        List<BillingAccountModel> billingAccountsWithBill;
        UserLocal user;
        #endregion
        #region Properties

        public UserLocal User
        {
            get { return user; }
            set { SetValue(ref user, value); }
        }

        /// <summary>
        /// Created in the constructor and replaced with a new LoginViewModel when the user logs out
        /// from either drawer. That replacement re-reads the remembered credentials.
        /// </summary>
        public LoginViewModel Login { get; set; }

        public CustomerViewModel Customer { get; set; }

        public CreditCardNewViewModel CreditCardNews { get; set; }

        public RechargePageViewModel Recharge { get; set; }

        public PayBillViewModel PayBill { get; set; }

        public DataUsageViewModel DataUsage { get; set; }

        public DataUsageDetailViewModel DataUsageDetail { get; set; }

        public RegistrationViewModel Registration { get; set; }

        /// <summary>
        /// Its UrlBase is the base address for the token request, the billing-account list and the
        /// account posts.
        /// </summary>
        public ConfigurationApp Configuration { get; set; }

        /// <summary>
        /// Login sets this to the TokenResponse that carries the AccessToken and the copied claims.
        /// Logout clears only its AccessToken.
        /// </summary>
        public AutoServicio.Models.TokenResponse Token { get; set; }

        /// <summary>
        /// Login replaces this on every billing-account attempt, so it holds the result of the last
        /// attempt.
        /// </summary>
        public MenuTopViewModel MenuTop { get; set; }

        public BalanceViewModel Balance { get; set; }

        /// <summary>
        /// Login creates this only on the existing-customer path. The Recharge menu entry calls
        /// getSubcripcionList on it.
        /// </summary>
        public CustomerData CustomerData { get; set; }

        public InvoiceViewModel Invoice { get; set; }

        public PerfilViewModel Perfil { get; set; }
        public PerfilNewCustomerViewModel PerfilNewCustomer { get; set; }
        #endregion
        #region ObservableCollections

        /// <summary>
        /// The existing-customer drawer entries. MenusNewCustomer mirrors them for the new-customer
        /// drawer, and MenuFooter holds the footer links.
        /// </summary>
        public ObservableCollection<MenuItemViewModel> Menus { get; set; }
        public ObservableCollection<MenuItemNewCustomerViewModel> MenusNewCustomer { get; set; }
        public ObservableCollection<MenuItemViewModel> MenuFooter { get; set; }
        public List<SuscriptionViewModel> SuscriptionList
        {
            get { return suscriptionList; }
            set { SetValue(ref suscriptionList, value); }
        }
     

        public List<BankViewModel> GetBankList
        {
            get { return getBankList; }
            set { SetValue(ref getBankList, value); }
        }
        public List<PersonAccountViewModel> PersonAccountsList
        {
            get { return personAccountsList; }
            set { SetValue(ref personAccountsList, value); }
        }
        /// <summary>
        /// A List copy of MenuTop.BillingAccount, taken once billing accounts have loaded during
        /// login.
        /// </summary>
        public List<BillingAccountModel> BillingAccountsWithBill
        {
            get { return billingAccountsWithBill; }
            set { SetValue(ref billingAccountsWithBill, value); }
        }
        #endregion
        public CreditCardListViewModel CreditCardList { get; set; }

        /// <summary>
        /// Login sets this when the account has no customer or person id.
        /// </summary>
        public NewProductViewModel NewProductList { get; set; }

        public CreditCardUpdateViewModel CreditCardUpdate { get; set; }

        public DataUsageRechargeInPendingApplyViewModel RechargeInPendingApply { get; set; }

        #region Constructors
        /// <summary>
        /// Building the object also creates the menus. Because the entries are plain data, nothing
        /// is loaded from the API at this point.
        /// </summary>
        public MainViewModel()
        {

            // The instance is assigned before the child objects are created, so any GetInstance
            // call made while the rest of the constructor runs returns this object instead of
            // building another.
            instance = this;
            this.Login = new LoginViewModel();
            this.Configuration = new ConfigurationApp();
            this.LoadMenu();
            this.LoadMenuNewCustomer();
            this.LoadMenuFooter();

        }

        #endregion
        #region Singleton

        /// <summary>
        /// The single shared object. Only the constructor assigns it.
        /// </summary>
        static MainViewModel instance;

        /// <summary>
        /// The first call builds the object, and that constructor stores it in instance, so a
        /// second call returns the same object. Any later new MainViewModel() also overwrites the
        /// stored instance.
        /// </summary>
        public static MainViewModel GetInstance()
        {
            if (instance == null)
            {
                return new MainViewModel();
            }
            return instance;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds nine entries in display order. PageName must match a case label in
        /// MenuItemViewModel.Navigate exactly, and the final LoginPage entry logs the user out.
        /// </summary>
        private void LoadMenu()
        {
            Menus = new ObservableCollection<MenuItemViewModel>();
            Menus.Add(new MenuItemViewModel
            {

                Icon = "\uF2DC",
                PageName = "CustomerPage",
                Title = "Inicio"
            });
            Menus.Add(new MenuItemViewModel
            {

                Icon = "\uF81E",
                PageName = "BalanceTabbedPage",
                Title = "Balance actual"
            });
            Menus.Add(new MenuItemViewModel
            {

                Icon = "\uF219",
                PageName = "InvoiceTabbedPage",
                Title = "Facturas"
            });
            Menus.Add(new MenuItemViewModel
            {

                Icon = "\uF117",
                PageName = "PayBillPage",
                Title = "Pagar factura"
            });
            Menus.Add(new MenuItemViewModel
            {

                Icon = "\uF126",
                PageName = "DataUsagePage",
                Title = "Consumo"
            });
            Menus.Add(new MenuItemViewModel
            {

                Icon = "\uF29A",
                PageName = "RechargePage",
                Title = "Recarga"
            });
            Menus.Add(new MenuItemViewModel
            {

                Icon = "\uF19B",
                PageName = "CreditCardListPage",
                Title = "Tarjetas registradas"
            });
            Menus.Add(new MenuItemViewModel
            {

                Icon = "\uF004",
                PageName = "PerfilPage",
                Title = "Perfil"
            });
            Menus.Add(new MenuItemViewModel
            {

                Icon = "\uF81A",
                PageName = "LoginPage",
                Title = "Cerrar sesión"
            });





        }

        /// <summary>
        /// Uses the same nine pages and titles as LoadMenu. The entries are typed as
        /// MenuItemNewCustomerViewModel, so tapping one runs the new-customer Navigate against
        /// App.MasterPageNewCustomer.
        /// </summary>
        private void LoadMenuNewCustomer()
        {
            MenusNewCustomer = new ObservableCollection<MenuItemNewCustomerViewModel>();
            MenusNewCustomer.Add(new MenuItemNewCustomerViewModel
            {

                Icon = "\uF2DC",
                PageName = "CustomerPage",
                Title = "Inicio"
            });
            MenusNewCustomer.Add(new MenuItemNewCustomerViewModel
            {

                Icon = "\uF81E",
                PageName = "BalanceTabbedPage",
                Title = "Balance actual"
            });
            MenusNewCustomer.Add(new MenuItemNewCustomerViewModel
            {

                Icon = "\uF219",
                PageName = "InvoiceTabbedPage",
                Title = "Facturas"
            });
            MenusNewCustomer.Add(new MenuItemNewCustomerViewModel
            {

                Icon = "\uF117",
                PageName = "PayBillPage",
                Title = "Pagar factura"
            });
            MenusNewCustomer.Add(new MenuItemNewCustomerViewModel
            {

                Icon = "\uF126",
                PageName = "DataUsagePage",
                Title = "Consumo"
            });
            MenusNewCustomer.Add(new MenuItemNewCustomerViewModel
            {

                Icon = "\uF29A",
                PageName = "RechargePage",
                Title = "Recarga"
            });
            MenusNewCustomer.Add(new MenuItemNewCustomerViewModel
            {

                Icon = "\uF19B",
                PageName = "CreditCardListPage",
                Title = "Tarjetas registradas"
            });
            MenusNewCustomer.Add(new MenuItemNewCustomerViewModel
            {

                Icon = "\uF004",
                PageName = "PerfilPage",
                Title = "Perfil"
            });
            MenusNewCustomer.Add(new MenuItemNewCustomerViewModel
            {

                Icon = "\uF81A",
                PageName = "LoginPage",
                Title = "Cerrar sesión"
            });
        }

        /// <summary>
        /// Two entries, profile and logout. They are MenuItemViewModel, so they navigate through
        /// App.Master like the main drawer.
        /// </summary>
        private void LoadMenuFooter()
        {
           
            MenuFooter = new ObservableCollection<MenuItemViewModel>();
            MenuFooter.Add(new MenuItemViewModel
            {

                Icon = "\uF004",
                PageName = "PerfilPage",
                Title = "Perfil"
            });
            MenuFooter.Add(new MenuItemViewModel
            {

                Icon = "\uF81A",
                PageName = "LoginPage",
                Title = "Cerrar sesión"
            });



        }
        #endregion
    }
}
