/*
 * Lets the user switch the active billing account from a picker, then reopens whichever screen is
 * showing so that it reflects that account. The chosen account id is written into the shared
 * MainViewModel singleton. The type name of the top page in the detail navigation stack is then
 * cut down to a short page name and passed to Navigate. Navigate resets that screen's view model
 * on the singleton before it builds the page, so the new page reads fresh state tied to the new
 * account.
 */
using AutoServicio.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
    /// <summary>
    /// Code behind of the <see cref="MenuPage"/>: handles the billing account picker and the menu list,
    /// and reloads the current page when the active billing account changes.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        /// <summary>
        /// Public constructor for instantiating the MenuPage.
        /// </summary>
        
        public MenuPage()
        {
            InitializeComponent();
        }

        private void OnChangeBillingAccount(object sender, EventArgs e)
        {
            // Each picker item is expected in the form id-text, and only the part before the first
            // '-' is used, so "42-Home" gives 42; int.Parse throws if that part is not a number.
            string[] ba = PickerListBillingAccount.Items[PickerListBillingAccount.SelectedIndex].Split(new[] { '-' });
            var instance = MainViewModel.GetInstance();
            instance.MenuTop.BillingAccountSelect.BillingAccountId = int.Parse(ba[0]);
            // Without a master-detail root there is no detail stack to reload, so only the stored
            // account id changes.
            if (App.Master != null)
            {
                Xamarin.Forms.Page page = App.Master.Detail.Navigation.NavigationStack.LastOrDefault();
                string pageString = page.ToString();
                // For a full type name such as "AutoServicio.Views.PayBillPage", the third
                // dot-separated part is "PayBillPage", which matches a case in Navigate.
                string navigate = pageString.Split(new[] { '.' })[2];
                Navigate(navigate);
            }
                
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }
            ((ListView)sender).SelectedItem = null;
        }

        async void Navigate(String pagename)
        {
            // Closes the menu drawer before the detail content changes.
            App.Master.IsPresented = false;

            // Names with no case here leave the open screen unchanged; a pushed page is replaced by
            // a new one.
            switch (pagename)
            {
                case "CustomerPage":
                    MainViewModel.GetInstance().Customer = new CustomerViewModel();
                    // Replacing Detail with a new NavigationPage discards the whole detail stack
                    // rather than swapping only the top page.
                    App.Master.Detail = new NavigationPage(new CustomerPage());
                    break;
                case "LoginPage":
                    MainViewModel.GetInstance().Login = new LoginViewModel();
                    // Sets the application's root page itself, so the master-detail menu is left
                    // behind entirely.
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                    break;
                case "PayBillPage":
                    MainViewModel.GetInstance().PayBill = new PayBillViewModel();
                    await App.Master.Detail.Navigation.PopAsync(false);
                    await App.Master.Detail.Navigation.PushAsync(new PayBillPage());
                    break;
                case "CreditCardNewPage":
                    MainViewModel.GetInstance().CreditCardNews = new CreditCardNewViewModel();
                    await App.Master.Detail.Navigation.PopAsync(false);
                    await App.Master.Detail.Navigation.PushAsync(new CreditCardNewPage());
                    break;
                case "RechargePage":
                    MainViewModel.GetInstance().Recharge = new RechargePageViewModel();
                    await App.Master.Detail.Navigation.PopAsync(false);
                    await App.Master.Detail.Navigation.PushAsync(new RechargePage());
                    break;
                case "DataUsagePage":
                    MainViewModel.GetInstance().DataUsage = new DataUsageViewModel();
                    await App.Master.Detail.Navigation.PopAsync(false);
                    await App.Master.Detail.Navigation.PushAsync(new DataUsagePage());
                    break;
                case "InvoiceTabbedPage":
                    var instanceInvoice = MainViewModel.GetInstance();
                    // Bills are fetched for the account id that OnChangeBillingAccount has just
                    // stored, and the call is awaited before the view models that read them are
                    // built.
                    instanceInvoice.MenuTop.BillingAccountSelect.Bills = await instanceInvoice.CustomerData.Bills(instanceInvoice.MenuTop.BillingAccountSelect.BillingAccountId);
                    var invoicesBalances = instanceInvoice.MenuTop.BillingAccountSelect.Bills;
                    instanceInvoice.Invoice = new InvoiceViewModel(invoicesBalances);
                    instanceInvoice.Balance = new BalanceViewModel();
                    await App.Master.Detail.Navigation.PopAsync(false);
                    await App.Master.Detail.Navigation.PushAsync(new InvoiceTabbedPage());
                    break;
                // Builds the same view models as the invoice case; only the page that is pushed
                // differs.
                case "BalanceTabbedPage":
                    var instanceBalance = MainViewModel.GetInstance();
                    instanceBalance.MenuTop.BillingAccountSelect.Bills = await instanceBalance.CustomerData.Bills(instanceBalance.MenuTop.BillingAccountSelect.BillingAccountId);
                    var invoicesBalance = instanceBalance.MenuTop.BillingAccountSelect.Bills;
                    instanceBalance.Invoice = new InvoiceViewModel(invoicesBalance);
                    instanceBalance.Balance = new BalanceViewModel();
                    await App.Master.Detail.Navigation.PopAsync(false);
                    await App.Master.Detail.Navigation.PushAsync(new BalanceTabbedPage());
                    break;
            }
        }
    }
}
