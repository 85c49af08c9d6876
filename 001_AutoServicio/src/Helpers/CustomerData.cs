/*
 * Loads the signed-in customer's account data from the REST API. It either stores the data on the
 * shared MainViewModel singleton or returns it to the caller. MainViewModel's Token supplies the
 * customer and person ids and the bearer token, and its Configuration supplies the base URL. Every
 * method first checks connectivity and shows an alert if that check fails. Most list fetches then
 * try up to three times and stop at the first non-null result. Constructing an instance starts the
 * billing-account and profile loads; the other methods run on demand and fall back to empty
 * objects when an exception is caught.
 */
using AutoServicio.Models;
using AutoServicio.Services;
using AutoServicio.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AutoServicio.Helpers
{
    public class CustomerData
    {
        /// <summary>
        /// Shared by the instance methods. The constructor creates it and
        /// AvailableRechargesToBuyList replaces it; the static methods create or receive their own.
        /// </summary>
        ApiService apiService;
        public CustomerData()
        {
            apiService = new ApiService();
            // Both loads are async void, so they start without being awaited. The constructor
            // returns before either finishes, and they may complete in either order.
            LoadBillingAccount();
            LoadPerfilInfo();
        }

        /// <summary>
        /// Builds MainViewModel.User from the customer-info endpoint plus the email and phone
        /// already held in the token. Any exception is swallowed, so User keeps its previous value.
        /// </summary>
        private async void LoadPerfilInfo()
        {
            try
            {
                var MainViewModelInstance = MainViewModel.GetInstance();
                var token = MainViewModelInstance.Token;
                int customerid = token.CustomerId;
                var configuration = MainViewModelInstance.Configuration;

                var connection = await apiService.CheckConnection();
                if (!connection.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("Error conexión", connection.Message, "Aceptar");
                    return;
                }

                CustomerViewModelInfo customerViewModelInfo = new CustomerViewModelInfo();
                // do action three time

                for (int i = 0; i < 3; i++)
                {
                    // Each attempt passes the "bearer" scheme explicitly. The as-cast turns a
                    // Result of any other type into null, which counts as a failed attempt and
                    // triggers the next try.
                    customerViewModelInfo = (await apiService.Get<CustomerViewModelInfo>(
                    configuration.UrlBase,
                    $"api/customer-Info",
                    $"?customerid={customerid}",
                    "bearer",
                    token.AccessToken,
                    0)).Result as CustomerViewModelInfo;

                    if (customerViewModelInfo != null)
                        break;
                }

                // Email and Phone come from the token rather than the API response, and CustomerId
                // is stored as a string.
                MainViewModelInstance.User = new UserLocal()
                {
                    CustomerId = customerViewModelInfo.CustomerId.ToString(),
                    FullName = customerViewModelInfo.Fullname,
                    PersonType = customerViewModelInfo.PersonType,
                    DateOfBirth = customerViewModelInfo.DateOfBirth,
                    Email = token.UserName,
                    Phone = token.Phone
                };

            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Fetches the subscriptions of the billing account currently selected in MenuTop and
        /// stores them in SuscriptionList. When MenuTop is null, the null-conditional comparison is
        /// true and the method returns without fetching.
        /// </summary>
        public async void getSubcripcionList()
        {
            try
            {
                var mainInstance = MainViewModel.GetInstance();
                if (mainInstance.MenuTop?.BillingAccountSelect.BillingAccountId == null)
                    return;

                int billingaccountid = mainInstance.MenuTop.BillingAccountSelect.BillingAccountId;
                var token = mainInstance.Token;
                var configuration = mainInstance.Configuration;
                int customerid = mainInstance.Token.CustomerId;

                Response connection = await apiService.CheckConnection();
                if (!connection.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("error connection", connection.Message, "Aceptar");
                    return;
                }

                List<SuscriptionViewModel> lstSubcriptions = new List<SuscriptionViewModel>();

                // do action three times
                for (int i = 0; i < 3; i++)
                {
                    // The two query parameters are joined with a doubled ampersand. For example,
                    // billing account 7 and customer 12 give ?Billingaccountid=7&&customerid=12.
                    Response listSubcriptionApi = await apiService.GetList<SuscriptionViewModel>
                    (configuration.UrlBase,
                    "api/subscription-subscriptionlist",
                    $"?Billingaccountid={billingaccountid}&&customerid={customerid}",
                    token.AccessToken);

                    lstSubcriptions = listSubcriptionApi.Result as List<SuscriptionViewModel>;
                    if (lstSubcriptions != null)
                        break;
                }

                // If every attempt failed the as-cast, this stores null rather than an empty list.
                MainViewModel.GetInstance().SuscriptionList = lstSubcriptions;
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Loads the billing accounts for the token's customer and person ids into
        /// BillingAccountsWithBill. It is called once, from the constructor.
        /// </summary>
        private async void LoadBillingAccount()
        {
            try
            {
                var maininstance = MainViewModel.GetInstance();
                int customerid = maininstance.Token.CustomerId;
                int personid = maininstance.Token.PersonId;

                Response connection = await apiService.CheckConnection();
                var token = MainViewModel.GetInstance().Token;
                if (!connection.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("error connection", connection.Message, "acceptar");
                    return;
                }

                List<BillingAccountModel> getlisBillingAccounts = new List<BillingAccountModel>();
                //do action three times
                for (int i = 0; i < 3; i++)
                {
                    Response listbillingaccountsapi = await apiService.GetList<BillingAccountModel>
                    (maininstance.Configuration.UrlBase,
                    "api/billingaccount-getlistbillingaccounts",
                    $"?customerid={customerid}&&personid={personid}",
                    token.AccessToken);

                    getlisBillingAccounts = listbillingaccountsapi.Result as List<BillingAccountModel>;
                    if (getlisBillingAccounts != null)
                        break;
                }

                maininstance.BillingAccountsWithBill = getlisBillingAccounts;
            }
            catch (Exception ex)
            {
            }
        }



        /// <summary>
        /// Static, so the caller supplies the ApiService. Returns the person's accounts with their
        /// display fields filled in, or an empty list on connection failure or exception.
        /// </summary>
        public static async Task<List<PersonAccountViewModel>> GetPersonAccountsAsync(ApiService apiService)
        {
            try
            {
                MainViewModel mainInstanceSingleton = MainViewModel.GetInstance();
                var token = mainInstanceSingleton.Token;
                var configuration = mainInstanceSingleton.Configuration;

                Response CheckIfConnected = await apiService.CheckConnection();
                if (!CheckIfConnected.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("Error conexión", CheckIfConnected.Message, "Aceptar");
                    return new List<PersonAccountViewModel>();
                }

                List<PersonAccountViewModel> PersonAccounts = new List<PersonAccountViewModel>();

                //we do this three times

                for (int i = 0; i < 3; i++)
                {
                    Response PersonAccountsApi = await apiService.GetList<PersonAccountViewModel>(configuration.UrlBase,
                     "api/customer-PersonAccounts",
                     $"?personId={mainInstanceSingleton.Token.PersonId}",
                     token.AccessToken);

                    // This is a direct cast, unlike the as-casts elsewhere. A Result of another
                    // type throws, and the catch then returns an empty list.
                    PersonAccounts = (List<PersonAccountViewModel>)PersonAccountsApi.Result;
                    if (PersonAccounts != null)
                        break;
                }

                // if any PersonAccounts were obtained concatenate 
                if (PersonAccounts.Count > 0)
                {
                    // Prefixes the stored digits with a masked card pattern. For example, "4321"
                    // becomes "**** **** **** 4321".
                    PersonAccounts.ForEach(p => p.LastDigits = "**** **** **** " + p.LastDigits);
                    // Sets Desing from EnumName: each of the four listed status names maps to its
                    // own fixed character, and any other name maps to an empty string.
                    PersonAccounts.ForEach(p => p.Desing = (p.EnumName == "Validated") ? "\uF5E0" :
                           (p.EnumName == "Cancelled") ? "\uF159" :
                           (p.EnumName == "PendingValidation") ? "\uF028" :
                           (p.EnumName == "Created") ? "\uF417" : ""
                    );
                }
                else
                {
                    PersonAccounts = new List<PersonAccountViewModel>();
                }

                return PersonAccounts;
            }
            catch (Exception ex)
            {
                return new List<PersonAccountViewModel>();
            }
        }

        /// <summary>
        /// Fetches data usage for one subscription in a single attempt, with no retry. Connection
        /// failure or an exception yields a new empty view model, while a Result of another type
        /// yields null.
        /// </summary>
        public async Task<DataUseActivePendingViewModel> LoadConsumebySubscriptionId(int subscriptionid)
        {
            try
            {
                var mainInstance = MainViewModel.GetInstance();
                var token = mainInstance.Token;
                var configuration = MainViewModel.GetInstance().Configuration;

                Response connection = await apiService.CheckConnection();
                if (!connection.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("error connection", connection.Message, "acceptar");
                    return new DataUseActivePendingViewModel();
                }

                var response = await apiService.Get<DataUseActivePendingViewModel>(
                    configuration.UrlBase,
                    $"api/subscription-datausage",
                    $"?SubscriptionId={subscriptionid}",
                    "bearer",
                    token.AccessToken);

                return response.Result as DataUseActivePendingViewModel;
            }
            catch (Exception ex)
            {
                return new DataUseActivePendingViewModel();
            }
        }

        /// <summary>
        /// Returns the recharges that can be bought for a subscription, trying up to three times.
        /// </summary>
        public async Task<List<AvailableRechargesToBuyViewModel>> AvailableRechargesToBuyList(int subscriptionid)
        {
            try
            {
                // Replaces the instance's shared ApiService, so later calls on this CustomerData
                // use the new one.
                apiService = new ApiService();
                var mainInstance = MainViewModel.GetInstance();
                var token = mainInstance.Token;
                var configuration = MainViewModel.GetInstance().Configuration;
                List<AvailableRechargesToBuyViewModel> availableRechargesToBuy = new List<AvailableRechargesToBuyViewModel>();
                Response connection = await apiService.CheckConnection();

                if (!connection.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("error connection", connection.Message, "Aceptar");
                    return new List<AvailableRechargesToBuyViewModel>();
                }

                //do action three times
                for (int i = 0; i < 3; i++)
                {
                    var response = await apiService.GetList<AvailableRechargesToBuyViewModel>(
                    configuration.UrlBase,
                    $"api/subscription-AvailableRechargesToBuy",
                    $"?SubscriptionId={subscriptionid}",
                    token.AccessToken);

                    availableRechargesToBuy = response.Result as List<AvailableRechargesToBuyViewModel>;
                    if (availableRechargesToBuy != null)
                        break;
                }

                // Null when no attempt produced a list. By contrast, a connectivity failure or an
                // exception returns an empty list.
                return availableRechargesToBuy;
            }
            catch (Exception ex)
            {
                return new List<AvailableRechargesToBuyViewModel>();
            }
        }

        /// <summary>
        /// Returns the bills of one billing account. It requests the account filtered by customer,
        /// account and person, then takes the Bills of the first account returned. There is a
        /// single attempt; a null or empty reply ends in the catch, which returns an empty list.
        /// </summary>
        public async Task<List<BillsViewModels>> Bills(int billingaccountid)
        {
            try
            {
                var MainvmInstance = MainViewModel.GetInstance();

                var token = MainvmInstance.Token;
                var customerid = token.CustomerId.ToString();
                var personid = token.PersonId.ToString();

                Response checkconnection = await apiService.CheckConnection();
                if (!checkconnection.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("error connection", checkconnection.Message, "acceptar");
                    return new List<BillsViewModels>();
                }

                List<BillingAccountModel> listbillingaccount = new List<BillingAccountModel>();

                Response listbillingaccountapi = await apiService.GetList<BillingAccountModel>
                    (MainvmInstance.Configuration.UrlBase,
                    "api/billingaccount-getbillingaccounts",
                    $"?customerid={customerid}&&BillingAccountid={billingaccountid}&&Personid={personid}",
                    token.AccessToken);
                listbillingaccount = listbillingaccountapi.Result as List<BillingAccountModel>;

                var billingaccount = listbillingaccount.FirstOrDefault();
                return billingaccount.Bills;

            }
            catch (Exception ex)
            {
                return new List<BillsViewModels>();
            }

        }



        /// <summary>
        /// Asks the server whether a PDF exists for a file record. Static, and creates its own
        /// ApiService.
        /// </summary>
        public static async Task<bool> VerifyFileRecord(int filerecord)
        {
            try
            {
                ApiService apiService = new ApiService();
                MainViewModel mainInstance = MainViewModel.GetInstance();
                var token = mainInstance.Token;
                int customerid = token.CustomerId;
                var configuration = mainInstance.Configuration;

                Response checkconnection = await apiService.CheckConnection();
                if (!checkconnection.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("Error conexión", checkconnection.Message, "Aceptar");
                    return false;
                }

                var response = await apiService.Get<Boolean>(
                    configuration.UrlBase,
                    $"api/billingaccount-verify-pdf",
                    $"?FilerecordId={filerecord}",
                    "bearer",
                    token.AccessToken);

                // The cast happens before IsSuccess is checked, so a null or non-boolean Result
                // throws and the catch returns false.
                bool isexistpdf = (Boolean)response.Result;

                // A failed response returns its IsSuccess, which is false. A successful one
                // returns the server's boolean.
                return ((!response.IsSuccess) == true ? response.IsSuccess : isexistpdf);

            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the bank list sorted by Description and caches it in MainViewModel.GetBankList.
        /// </summary>
        public static async Task<List<BankViewModel>> getBankList()
        {
            try
            {
                ApiService apiService = new ApiService();
                MainViewModel mainInstance = MainViewModel.GetInstance();

                // Only a non-empty cached list is reused, so an empty cache triggers a fresh
                // request.
                if (mainInstance.GetBankList != null && mainInstance.GetBankList.Count > 0)
                {
                    return mainInstance.GetBankList;
                }

                var token = mainInstance.Token;
                var configuration = mainInstance.Configuration;

                Response connection = await apiService.CheckConnection();
                if (!connection.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("error connection", connection.Message, "acceptar");
                    return new List<BankViewModel>();
                }

                List<BankViewModel> bankList = new List<BankViewModel>();
                Response response = new Response();

                //do action three times
                for (int i = 0; i < 3; i++)
                {
                    response = await apiService.GetList<BankViewModel>(
                    configuration.UrlBase,
                    "api/customer-Bank",
                    "", //There is not filter by bank
                    token.AccessToken);
                    bankList = (List<BankViewModel>)response.Result;
                    if (bankList != null)
                        break;
                }

                // Sorting before caching means cached and fresh callers see the same order. For
                // example, banks described "Zeta" and "Alfa" come back as "Alfa", "Zeta".
                bankList = bankList.OrderBy(x => x.Description).ToList();
                mainInstance.GetBankList = bankList;

                return bankList;
            }
            catch (Exception ex)
            {
                return new List<BankViewModel>();
            }
        }
    }

}
