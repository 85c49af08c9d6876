/*
 * Backs the customer summary screen. When constructed, it reads the shared MainViewModel for the
 * token, the configuration and the selected billing account, then fills bindable properties:
 * balance, pay-limit date, last bill date, data consumption and counts of contracted services. The
 * constructor starts two async-void loaders that run side by side, plus a synchronous pay-limit
 * count, and the account loader then chains into the consumption loader. The contracted-services
 * loader reads the customer id that the account loader writes before its first await, so the call
 * order matters. The commands either open the latest bill through the platform or give
 * MainViewModel fresh view models and navigate to the recharge or payment page.
 */
using AutoServicio.Helpers;
using AutoServicio.Models;
using AutoServicio.Services;
using AutoServicio.Views;
using GalaSoft.MvvmLight.Command;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AutoServicio.ViewModels
{
    public class CustomerViewModel : BaseViewModel
    {
        #region variables
        private string billLastDate;
        /// <summary>
        /// Record id of the latest bill. It is set from the first returned account's first bill
        /// when data loads, and set again from the selected account's first bill each time Download
        /// runs.
        /// </summary>
        private int fileRecordId;
        private string balance;
        private string paylimitDate;
        private string subscriptionid;
        private string rechargeaply;
        private string consumed;
        private string expirationDay;
        private double increase;
        private bool showConsume;

        private decimal startudProgress;
        private string customername;
        private bool isCustomer;
        private bool isBillDownload;
        private bool isPostPaid;
        private string customerid;
        private string tVService;
        private string vozService;
        private string internetService;
        /// <summary>
        /// Created in the constructor before any loader starts, since all three remote loaders call
        /// through it.
        /// </summary>
        private ApiService apiService;

        #region Propiedades 

        public string InternetService
        {
            get { return internetService; }
            set { SetValue(ref internetService, value); }
        }

        public string VozService
        {
            get { return vozService; }
            set { SetValue(ref vozService, value); }
        }

        public string TVServices
        {
            get { return tVService; }
            set { SetValue(ref tVService, value); }
        }

        public string CustomerId
        {
            get { return customerid; }
            set { SetValue(ref customerid, value); }
        }

        public bool IsPostPaid
        {
            get { return isPostPaid; }
            set { SetValue(ref isPostPaid, value); }
        }
        
        public bool IsBillDownload
        {
            get { return isBillDownload; }
            set { SetValue(ref isBillDownload, value); }
        }

        public bool IsCustomer
        {
            get { return isCustomer; }
            set { SetValue(ref isCustomer, value); }
        }

        public string CustomerName
        {
            get { return customername; }
            set { SetValue(ref customername, value); }
        }
        
        /// <summary>
        /// Share of the active plan already consumed, set by the consumption loader as consumed
        /// divided by plan plus consumed.
        /// </summary>
        public decimal StartudProgress
        {
            get { return startudProgress; }
            set { SetValue(ref startudProgress, value); }
        }

        public bool ShowConsume
        {
            get { return showConsume; }
            set { SetValue(ref showConsume, value); }
        }

        public double Increase
        {
            get { return increase; }
            set { SetValue(ref increase, value); }
        }

        public string ExpirationDay
        {
            get { return expirationDay; }
            set { SetValue(ref expirationDay, value); }
        }

        public string Consumed
        {
            get { return consumed; }
            set { SetValue(ref consumed, value); }
        }

        public string RechargeAply
        {
            get { return rechargeaply; }
            set { SetValue(ref rechargeaply, value); }
        }

        public string Subscriptionid
        {
            get { return subscriptionid; }
            set { SetValue(ref subscriptionid, value); }
        }

        public string PayLimitDate
        {
            get { return paylimitDate; }
            set { SetValue(ref paylimitDate, value); }
        }
        /// <summary>
        /// A plain auto-property without SetValue, so it raises no change notification; it is
        /// filled once, synchronously, in the constructor.
        /// </summary>
        public string PayLimitDays { get; private set; }
        public string BillLastDate
        {
            get { return billLastDate; }
            set { SetValue(ref billLastDate, value); }
        }

        public string Balance
        {
            get { return balance; }
            set { SetValue(ref balance, value); }
        }
        #endregion
        #endregion

        #region atributes
        #endregion

        /// <summary>
        /// The account loader runs synchronously up to its first await, which sets CustomerId
        /// before the services loader builds its query. Swapping these two calls would send that
        /// query with an empty customer id. Both loaders are async void, so the constructor returns
        /// before their results arrive, and their exceptions are swallowed inside them.
        /// </summary>
        public CustomerViewModel()
        {
            this.apiService = new ApiService();
            this.BillingAccountWithBills();
            this.GetCustomerContractedServices();
            this.SetPayLimitDaysValues();
        }

        #region Commands
        /// <summary>
        /// Each read of this property builds a new RelayCommand; RechargeCommand and PayCommand
        /// work the same way.
        /// </summary>
        public ICommand DownloadCommand
        {
            get
            {
                return new RelayCommand(this.Download);
            }
        }

        private async void Download()
        {
            var MyViewModel = MainViewModel.GetInstance();

            var billing = MyViewModel.MenuTop.BillingAccountSelect;

            // Uses -1 when the selected account has no bills, and the verification call is still
            // made with that value.
            fileRecordId = billing.Bills.FirstOrDefault()?.FileRecordId ?? -1;

            // A loading popup covers the wait. Both branches below pop every popup before going
            // on, so the popup is gone once verification returns.
            await PopupNavigation.Instance.PushAsync(new LoadingPopup());

            var fileVerify = await CustomerData.VerifyFileRecord(fileRecordId);

            if (fileVerify)
            {
                var baseUri = new ConfigurationApp().UrlBase;
                
                // The file name is the bill's month and year as MMyyyy, so a bill from month 3
                // gives "03" followed by the four-digit year.
                var billDateFileName = Convert.ToDateTime(billing.Bills.FirstOrDefault().BillDate).ToString("MMyyyy");

                var target = $"{baseUri}api/billingaccount-download-pdfMobile" + $"?FileRecordId={fileRecordId}&FileName={billDateFileName}";

                // Hands the URL to the platform to open, rather than saving it through the
                // download manager.
                Device.OpenUri(new Uri(target));

                await PopupNavigation.Instance.PopAllAsync();
            }
            else {
                await PopupNavigation.Instance.PopAllAsync();
                await Application.Current.MainPage.DisplayAlert("Aviso", "No existe, archivo", "Aceptar");
            }
        }

        public ICommand RechargeCommand
        {
            get
            {
                return new RelayCommand(this.Recharge);
            }
        }

        private void Recharge()
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            // The subscription list is requested and the recharge view model is replaced before
            // the page is pushed, so the new page binds to a new RechargePageViewModel.
            mainViewModel.CustomerData.getSubcripcionList();
            mainViewModel.Recharge = new RechargePageViewModel();
            App.Master.Detail.Navigation.PushAsync(new RechargePage());
        }

        public ICommand PayCommand
        {
            get
            {
                return new RelayCommand(this.Pay);
            }
        }
        private void Pay()
        {
            // te redirecciona a la pagina PayBillPage
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            // A new PayBillViewModel is assigned before the page is pushed, so the page does not
            // reuse a previous payment's view model.
            mainViewModel.PayBill = new PayBillViewModel();
            App.Master.Detail.Navigation.PushAsync(new PayBillPage());
        }


        /// <summary>
        /// Starts a download through the cross-platform download manager, with the name given plus
        /// ".pdf" under the "filename" key. It then polls on a worker thread until the file leaves
        /// the in-progress states and alerts when the download did not complete.
        /// </summary>
        private async void DownloadFile(string url, string filename)
        {
            // Yielding first hands control back to the caller before the setup below runs.
            await Task.Yield();

            IDownloadManager downloadManager;
            IDownloadFile downloadFile;

            Dictionary<string, string> dictionaryFilename = new Dictionary<string, string>();

            dictionaryFilename.Add("filename", filename + ".pdf");

            isDownloading = true;
            await Task.Run(() =>
            {
                downloadManager = CrossDownloadManager.Current;

                downloadFile = downloadManager.CreateDownloadFile(url, dictionaryFilename);

                downloadManager.Start(downloadFile, fullOutput: true);

                // This polls the status until it leaves the in-progress states. The isDownloading
                // field is set to true first, so the loop runs at least once per download.
                while (isDownloading)
                {
                    isDownloading = IsDownloading(downloadFile);
                };
                isDownloading = downloadFile?.Status != DownloadFileStatus.COMPLETED;
                return;
            });

            // After the loop the flag is true again unless the file completed.
            if (isDownloading)
            {
                await Application.Current.MainPage.DisplayAlert("Estatus de la descarga", "Archivo no se pudo descargar", "OK");
            }
        }

        /// <summary>
        /// Maps a download status to whether polling should go on. Initialized, paused, pending and
        /// running count as in progress; completed, canceled, failed, any other value and a null
        /// file end the polling.
        /// </summary>
        private bool IsDownloading(IDownloadFile file)
        {
            if (file == null)
            {
                return false;
            }

            switch (file.Status)
            {
                case DownloadFileStatus.INITIALIZED:
                case DownloadFileStatus.PAUSED:
                case DownloadFileStatus.PENDING:
                case DownloadFileStatus.RUNNING:
                    return true;
                case DownloadFileStatus.COMPLETED:
                case DownloadFileStatus.CANCELED:
                case DownloadFileStatus.FAILED:
                    return false;
                default:
                    return false;
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Loads the selected billing account, or the first account with bills when none is
        /// selected, from the server. It fills balance, pay-limit date, last bill date, customer
        /// name and the bill record id, then starts the consumption loader. Any exception is caught
        /// and ignored, leaving the properties as they were.
        /// </summary>
        private async void BillingAccountWithBills()
        {
            try
            {
                var MyViewModel = MainViewModel.GetInstance();

                var token = MyViewModel.Token;

                var billing = MyViewModel.MenuTop.BillingAccountSelect ?? MyViewModel.BillingAccountsWithBill.FirstOrDefault();

                // With no account at all, nothing is loaded and CustomerId stays unset.
                if (billing == null)
                    return;

                var urlBase = MyViewModel.Configuration.UrlBase;

                var billingaccountid = billing.BillingAccountId;

                var customerid = MyViewModel.Token.CustomerId;

                // Set before the first await, so GetCustomerContractedServices, which the
                // constructor starts as soon as this method yields, already sees the id.
                CustomerId = MyViewModel.Token.CustomerId.ToString();

                var personid = MyViewModel.Token.PersonId;

                // Verificar conexión
                var connection = await this.apiService.CheckConnection();

                if (!connection.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("Error conexión", connection.Message, "Aceptar");
                    return;
                }

                var billingAccountList = new List<BillingAccountModel>();
                // Makes up to three attempts; the loop stops at the first response whose result is
                // a list, even an empty one.
                for (int i = 0; i < 3; i++)
                {
                    var response = await this.apiService.GetList<BillingAccountModel>(urlBase,
                                                                          "api/billingaccount-getbillingaccounts",
                                                                          $"?customerid={customerid}&&BillingAccountid={billingaccountid}&&Personid={personid}",
                                                                          token.AccessToken);

                    billingAccountList = response.Result as List<BillingAccountModel>;
                    if (billingAccountList != null)
                    {
                        break;
                    }
                }

                // A null or empty result after the attempts logs the user out. The access token is
                // cleared in memory and in stored settings, the master page is dropped, and the
                // login page becomes the root.
                if (billingAccountList == null || billingAccountList.Count == 0)
                {
                    await Application.Current.MainPage.DisplayAlert("Error de conexión", "Error de conexión", "Acceptar");
                    /* regresa a la pagina Login */
                    MainViewModel mainViewModel = MainViewModel.GetInstance();
                    mainViewModel.Token.AccessToken = string.Empty;
                    Settings.Token = string.Empty;
                    App.Master = null;
                    mainViewModel.Login = new LoginViewModel();
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                    return;
                }

                // Bills are copied from the first returned account only when the account in use
                // has none, so bills that are already loaded are kept.
                if (billing.Bills.Count == 0)
                {
                    //Cargar primer cuenta
                    billing.Bills = billingAccountList.FirstOrDefault().Bills;
                }

                // The currency symbol comes from the first returned account, while the amount
                // comes from the account in use. The balance uses "N2", so 1234.5 shows as
                // "1,234.50" under an English culture.
                var symbol = billingAccountList.FirstOrDefault().SymbolicRepresentation.TrimEnd();

                Balance = $"{symbol} {billing.Balance.ToString("N2")}";

                // The day number is joined with the current month and year formatted in Spanish,
                // so PayLimitDay 15 gives "15 " followed by the Spanish month name and the year.
                this.PayLimitDate = billingAccountList.FirstOrDefault().PayLimitDay + " " + DateTime.Now.ToString("MMMM yyyy", CultureInfo.CreateSpecificCulture("es-es"));

                // The bill download is only enabled when the first returned account has a bill;
                // that bill's date is then formatted as "dd MMMM yyyy" in Spanish.
                if (billingAccountList.FirstOrDefault().Bills.FirstOrDefault() != null)
                {
                    IsBillDownload = true;
                    this.BillLastDate = billingAccountList.FirstOrDefault().Bills.FirstOrDefault().BillDate.ToString("dd MMMM yyyy", CultureInfo.CreateSpecificCulture("es-es"));
                }
                else {

                    BillLastDate = String.Empty;
                    IsBillDownload = false;
                }

                TextInfo myTI = new CultureInfo("en-US", false).TextInfo;
                // Lowercasing first lets ToTitleCase change words in all capitals, which it
                // otherwise leaves as they are. A name in all capitals becomes capitalised word by
                // word, and a null name becomes an empty string.
                CustomerName = myTI.ToTitleCase(token.CustomerName?.ToLower() ?? string.Empty);

                // Takes 0 when the first account has no bill or its bill has no record id.
                fileRecordId = billingAccountList.FirstOrDefault().Bills.FirstOrDefault() != null ? billingAccountList.FirstOrDefault().Bills.FirstOrDefault().FileRecordId ?? 0 : 0;

                // This is the only place IsCustomer is set, and only to true.
                if (!string.IsNullOrEmpty(token.CustomerName))
                {
                    IsCustomer = true;
                }

                // Not awaited, so the consumption loader runs on its own once this method's work
                // is done.
                LoadtSubcripcionWithConsumeList();
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Loads the subscriptions of the selected billing account and the data usage of the first
        /// one. From the first provisioned usage entry it fills the plan and consumed labels and
        /// the progress fraction, and from an entry expiring within the next 20 years, the days
        /// left. Exceptions are caught and ignored.
        /// </summary>
        private async void LoadtSubcripcionWithConsumeList()
        {
            try
            {
                var MyViewModel = MainViewModel.GetInstance();

                // When the top menu is missing, the null-conditional gives a null id and the
                // method returns.
                var billingaccountid = MyViewModel.MenuTop?.BillingAccountSelect.BillingAccountId;

                if (billingaccountid == null)
                    return;

                var token = MyViewModel.Token;

                var urlBase = MyViewModel.Configuration.UrlBase;
                
                var customerid = MyViewModel.Token.CustomerId;

                // Verificar conexión
                var connection = await this.apiService.CheckConnection();

                if (!connection.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("error connection", $"{connection.Message}", "Aceptar");
                    return;
                }

                var response = await this.apiService.GetList<SuscriptionViewModel>(
                                                                          urlBase,
                                                                          "api/subscription-subscriptionlist",
                                                                          $"?Billingaccountid={billingaccountid}&&customerid={customerid}",
                                    
                                                                          token.AccessToken);

                var subscriptions = response.Result as List<SuscriptionViewModel>;

                // Consumption stays hidden until a provisioned entry with positive consumption is
                // found, so a reload without one hides the panel.
                this.ShowConsume = false;

                if (subscriptions.Count > 0)
                {
                    // The id is kept as text for binding and parsed back to an int for the usage
                    // request.
                    this.Subscriptionid = subscriptions.FirstOrDefault()?.SubscriptionId.ToString();

                // Consumo en lazo
                var dataUse = await MyViewModel.CustomerData.LoadConsumebySubscriptionId(Int32.Parse(this.Subscriptionid));

                    if (dataUse != null && dataUse.DataUseActive.Any(a => a.IsProvisioned))
                    {
                       
                        this.ShowConsume = true;

                        this.RechargeAply = dataUse.DataUseActive.Where(a => a.IsProvisioned).FirstOrDefault().PlanVolumenString;

                        this.Consumed = dataUse.DataUseActive.Where(a => a.IsProvisioned).FirstOrDefault().ConsumedTotalString;

                        var plan = dataUse.DataUseActive.Where(a => a.IsProvisioned).FirstOrDefault().PlanAvilableTotal;

                        var consumed = dataUse.DataUseActive.Where(a => a.IsProvisioned).FirstOrDefault().ConsumedTotal;


                        // Zero or negative consumption hides the panel and leaves StartudProgress
                        // and ExpirationDay at their earlier values.
                        if (consumed <= 0)
                        {
                            this.ShowConsume = false;
                            return;
                        }

                        // With decimal values plan 6 and consumed 4, total is 10 and the progress
                        // is 0.4. The catch covers a total of zero and gives a progress of 0.
                        var total = plan + consumed;

                        var startudP = 0m;

                        try
                        {
                            startudP = consumed / total;
                        }
                        catch (DivideByZeroException)
                        {
                            startudP = 0m;
                        }
                        StartudProgress = startudP;

                        // Takes the first usage entry, provisioned or not, whose expiration year
                        // is less than 20 years past the current year. Entries further out are
                        // skipped, and only a match marks the account as postpaid.
                        var subscriptionDate = dataUse.DataUseActive.Where(a => (a.ExpirationDate.Year - DateTime.Now.Year) < 20).FirstOrDefault();

                        if (subscriptionDate != null)
                        {
                            this.IsPostPaid = true;

                            var vdate = subscriptionDate.ExpirationDate;
                            var tdate = DateTime.Now;
                            // Days is the whole-day part of the remaining time, so 3.7 days gives
                            // "3 días", while 1, 0 and negative counts use the singular "día".
                            var days = (vdate - tdate).Days;

                            if (days > 1)
                            {
                                this.ExpirationDay = days + " días";
                            }
                            else
                            {
                                this.ExpirationDay = days + " día";
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads how many subscriptions the customer has per service and shows the counts for "TV",
        /// "Internet" and "Voz", with 0 for any service missing from the list. On success the
        /// counts are also copied to MainViewModel.User. On a failed response or an exception, only
        /// this view model's properties are set to "0".
        /// </summary>
        private async void GetCustomerContractedServices()
        {
            try
            {
                var MyViewModel = MainViewModel.GetInstance();

                var token = MyViewModel.Token;

                var urlBase = MyViewModel.Configuration.UrlBase;

                // Verificar conexión
                var connection = await this.apiService.CheckConnection();

                if (!connection.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("Error conexión", connection.Message, "Aceptar");
                    return;
                }

                // The customer id comes from the field that BillingAccountWithBills writes, so
                // this query relies on that method having reached its first await.
                var response = await this.apiService.GetList<ContractedServicesViewModel>(
                                                                          urlBase,
                                                                          "api/customer-QuantitySubByServices",
                                                                          "?customerid=" + this.customerid,
                                                                         
                                                                          token.AccessToken);

                // The cast happens before IsSuccess is checked; if it throws, the catch below sets
                // the counts to "0".
                var SubscriptionsByService = (List<ContractedServicesViewModel>)response.Result;

                if (response.IsSuccess)
                {
                    var TV = SubscriptionsByService.Where(x => x.EnumName == "TV")?.FirstOrDefault()?.Quantity ?? 0;
                    var Internet = SubscriptionsByService.Where(x => x.EnumName == "Internet")?.FirstOrDefault()?.Quantity ?? 0;
                    var Voz = SubscriptionsByService.Where(x => x.EnumName == "Voz")?.FirstOrDefault()?.Quantity ?? 0;

                    TVServices = TV.ToString();
                    InternetService = Internet.ToString();
                    VozService = Voz.ToString();

                    MyViewModel.User.TVServices = TV.ToString();
                    MyViewModel.User.InternetService = Internet.ToString();
                    MyViewModel.User.VozService = Voz.ToString();
                }
                else
                {
                    TVServices = "0";
                    InternetService = "0";
                    VozService = "0";
                }
            }
            catch (Exception)
            {
                TVServices = "0";
                InternetService = "0";
                VozService = "0";
            }
        }

        private void SetPayLimitDaysValues()
        {
            // The account selected in the top menu, as in BillingAccountWithBills; otherwise the
            // first account that has bills. With neither, no days are left.
            var MyViewModel = MainViewModel.GetInstance();
            var billingAccount = MyViewModel.MenuTop.BillingAccountSelect ?? MyViewModel.BillingAccountsWithBill.FirstOrDefault();

            float days;

            // An account without bills gives 0 days even when it has a pay-limit day.
            if (billingAccount?.Bills.FirstOrDefault() != null)
            {
                var payLimitDay = billingAccount.PayLimitDay.Value;

                var dtnow = DateTime.Today;

                // This counts whole days from today to the pay-limit day of the current month, the
                // day PayLimitDate shows. A day already past gives a negative number, shown as "0".
                days = (float)(BillingAccountModel.PayLimitDate(payLimitDay, dtnow) - dtnow).TotalDays;

            }
            else
            {
                days = 0;
            }

            PayLimitDays = days < 0 ? "0" : days.ToString();
        }
        /// <summary>
        /// Shows one alert reporting whether the downloader saved the file, based on FileSaved.
        /// </summary>
        private async void Downloader_OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            if (e.FileSaved)
            {
                await Application.Current.MainPage.DisplayAlert("XF Downloader", "File Saved Successfully", "Close");
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("XF Downloader", "Error while saving the file", "Close");
            }

        }
        /// <summary>
        /// Passes the URL, "Download" and the file name to the downloader service resolved below.
        /// </summary>
        private void DownloadFileTest(string url, string file)
        {
            downloader.DownloadFile(url, "Download", file);
        }
        #endregion

        /// <summary>
        /// Resolved through DependencyService when the instance is created, since field
        /// initializers run before the constructor body. It is null when no platform implementation
        /// is registered.
        /// </summary>
        private IDownloader downloader = DependencyService.Get<IDownloader>();

        /// <summary>
        /// Shared between DownloadFile's polling loop and its closing check. It starts true, and
        /// DownloadFile sets it to true again before each download.
        /// </summary>
        private bool isDownloading = true;
    }
}
