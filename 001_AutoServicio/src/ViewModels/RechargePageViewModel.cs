/*
 * Drives the recharge purchase screen. The constructor fills the quantity picker with "01" to "05"
 * and starts two background loads: the subscriptions for the selected billing account, and the
 * validated payment cards. Picking a recharge item or a quantity recomputes AmountDesc as the item
 * description plus unit price times quantity. RechargeCommand checks connectivity and the
 * selections, asks for confirmation, and posts a sale built from them and from MainViewModel's
 * token and selected billing account. On success it resets the cached customer and shows
 * CustomerPage. IsEnableButton is cleared while a recharge runs and set back on every exit path.
 */
using AutoServicio.Helpers;
using AutoServicio.Models;
using AutoServicio.Models.Result;
using AutoServicio.Resources;
using AutoServicio.Services;
using AutoServicio.Views;
using GalaSoft.MvvmLight.Command;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio.ViewModels
{
   public class RechargePageViewModel : BaseViewModel
    {

        #region Attributes

        private ApiService apiService;
        /// <summary>
        /// Read directly by RechargeSave. It is set either through SubscriptionNumberSelect or,
        /// without a change notification, by SuscriptionsSelectedIndex.
        /// </summary>
        private SuscriptionViewModel subscriptionNumberSelect;
        private AvailableRechargesToBuyViewModel availableRechargesToBuySelect;
        private PersonAccountViewModel personAccountSelect;
        private ObservableCollection<SuscriptionViewModel> suscriptions;
        /// <summary>
        /// Position in Suscriptions. Its setter copies the matching element into
        /// subscriptionNumberSelect.
        /// </summary>
        private int suscriptionsSelectedIndex;
        private ObservableCollection<AvailableRechargesToBuyViewModel> availableRechargesToBuys;
        private ObservableCollection<PersonAccountViewModel> personAccountlist;
        /// <summary>
        /// Picker entries "01" to "05", zero-padded by the constructor. SelectIndexQuantity indexes
        /// into this list.
        /// </summary>
        private ObservableCollection<string> quantityList;
        private int selectIndexQuantity;
        /// <summary>
        /// Chosen quantity as text. It drives AmountDesc and is parsed into the Quantity and Total
        /// sent with a recharge, so it must hold digits by then.
        /// </summary>
        private string selectQuantity;
        private string quantity;
        private bool isRunning;
        /// <summary>
        /// Item description followed by the quantity total, rebuilt by the SelectQuantity and
        /// AvailableRechargesToBuySelect setters.
        /// </summary>
        private string amountDesc;
        /// <summary>
        /// Item description followed by the unit price alone, set only when an item is selected.
        /// </summary>
        private string amountRechargeDesc;
        private bool isEnableButton;
        #endregion

        #region Propiertys
        public string AmountRechargeDesc
        {
            get
            {
                return amountRechargeDesc;
            }
            set
            {
                SetValue(ref amountRechargeDesc, value);
            }
        }

        public ObservableCollection<string> QuantityList
        {
            get
            {
                return quantityList;
            }
            set
            {
                SetValue(ref quantityList, value);
            }
        }
        /// <summary>
        /// Setting a value recomputes AmountDesc from the selected item. For example, a unit price
        /// of 12.50 with "03" gives the description plus "37.50"; format "n" uses the current
        /// culture's separators and two decimals. Null or empty clears AmountDesc. A non-empty
        /// value with no item selected leaves AmountDesc as it was.
        /// </summary>
        public string SelectQuantity
        {
            get
            {
                return selectQuantity;
            }
            set
            {
                SetValue(ref selectQuantity, value);
                if (!string.IsNullOrEmpty(selectQuantity))
                {
                    if (AvailableRechargesToBuySelect != null)
                    {
                        if (int.TryParse(selectQuantity, out int quantity))
                        {
                            var total = this.AvailableRechargesToBuySelect.SITotalWTax * quantity;
                            AmountDesc = this.AvailableRechargesToBuySelect.Description.Trim() + " " + total.ToString("n");
                        }
                        else
                        {
                            // Text that does not parse is replaced with "01" through this same
                            // setter, which then recomputes the total for a quantity of one.
                            SelectQuantity = "01";
                        }
                    }
                }
                else
                {
                    AmountDesc = string.Empty;
                }
            }
        }

        /// <summary>
        /// Maps a picker index to its QuantityList entry, so the index has to lie within the list's
        /// 0 to 4 range. Setting the current index again does nothing.
        /// </summary>
        public int SelectIndexQuantity
        {
            get
            {
                return selectIndexQuantity;
            }
            set
            {
                if (selectIndexQuantity != value)
                {
                    SetValue(ref selectIndexQuantity, value);
                    SelectQuantity = QuantityList[selectIndexQuantity];
                }
            }
        }
        public int SuscriptionsSelectedIndex
        {
            get
            {
                return suscriptionsSelectedIndex;
            }
            set
            {
                if (suscriptionsSelectedIndex != value)
                {
                    SetValue(ref suscriptionsSelectedIndex, value);
                    // Only the backing field is set here, so no change notification is raised for
                    // SubscriptionNumberSelect when the index changes; -1 or no list selects none.
                    subscriptionNumberSelect = suscriptions?.ElementAtOrDefault(suscriptionsSelectedIndex);
                }
            }
        }
        /// <summary>
        /// Bound state for the recharge button. RechargeSave clears it while working and restores
        /// it on each way out.
        /// </summary>
        public bool IsEnableButton
        {
            get
            {
                return isEnableButton;
            }
            set
            {
                SetValue(ref isEnableButton, value);
            }
        }

        public string AmountDesc
        {
            get
            {
                return amountDesc;
            }
            set
            {
                SetValue(ref amountDesc, value);
            }
        }
        public bool IsRunning
        {
            get { return isRunning; }
            set
            {
                SetValue(ref isRunning, value);
            }
        }

        public string Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                SetValue(ref quantity, value);
            }
        }

        public SuscriptionViewModel SubscriptionNumberSelect
        {
            get
            {
                return subscriptionNumberSelect;
            }
            set
            {
                SetValue(ref subscriptionNumberSelect, value);
            }
        }
        /// <summary>
        /// Selecting an item sets AmountDesc with the quantity total and AmountRechargeDesc with
        /// the unit price. The quantity falls back to 1 when SelectQuantity is null or not a
        /// number. Example: 8.00 with "02" gives 16.00 and 8.00. Setting null stores it but leaves
        /// both descriptions unchanged.
        /// </summary>
        public AvailableRechargesToBuyViewModel AvailableRechargesToBuySelect
        {
            get
            {
                return availableRechargesToBuySelect;
            }
            set
            {
                SetValue(ref availableRechargesToBuySelect, value);
                if (availableRechargesToBuySelect != null)
                {
                    if (!int.TryParse(SelectQuantity, out int count))
                    {
                        count = 1;
                    }
                    var total = this.availableRechargesToBuySelect.SITotalWTax * count;
                    AmountDesc = this.availableRechargesToBuySelect.Description.Trim() + " " + total.ToString("n");
                    this.AmountRechargeDesc = this.availableRechargesToBuySelect.Description.Trim() + " " + this.availableRechargesToBuySelect.SITotalWTax.ToString("n");
                }
            }
        }

        public PersonAccountViewModel PersonAccountSelect
        {
            get
            {
                return personAccountSelect;
            }
            set
            {
                SetValue(ref personAccountSelect, value);
            }
        }
        public ObservableCollection<SuscriptionViewModel> Suscriptions
        {
            get
            {
                return suscriptions;
            }
            set
            {
                SetValue(ref suscriptions, value);
            }
        }
        public ObservableCollection<AvailableRechargesToBuyViewModel> AvailableRechargesToBuys
        {
            get
            {
                return availableRechargesToBuys;
            }
            set
            {
                SetValue(ref availableRechargesToBuys, value);
            }
        }

        /// <summary>
        /// Validated payment cards loaded by GetPersonAccountsAsync, or a single placeholder with
        /// id -1 when there are none.
        /// </summary>
        public ObservableCollection<PersonAccountViewModel> PersonAccount
        {
            get
            {
                return personAccountlist;
            }
            set
            {
                SetValue(ref personAccountlist, value);
            }
        }


        #endregion

        #region Constructor
        /// <summary>
        /// QuantityList is filled before either load starts. Both loads are async void, so the
        /// constructor returns before they finish and their results arrive later through notifying
        /// setters.
        /// </summary>
        public RechargePageViewModel()
        {

            apiService = new ApiService();
            this.IsEnableButton = true;

            // Quantity starts as "1", while the quantity picker writes SelectQuantity, which the
            // Quantity and Total sent to the server are taken from.
            Quantity = "1";
            QuantityList = new ObservableCollection<string>();
            for (int i = 1; i <= 5; i++)
            {
                // "{0:00}" pads to two digits, so 1 becomes "01".
                QuantityList.Add(string.Format("{0:00}", i));
            }


            this.getSubcripcionList();
            this.GetPersonAccountsAsync();
        }
        #endregion

        #region Command

        /// <summary>
        /// A new RelayCommand is built on every read. It has no can-execute check, so
        /// IsEnableButton is the only state tied to repeat taps.
        /// </summary>
        public ICommand RechargeCommand
        {
            get { return new RelayCommand(RechargeSave); }
        }

        /// <summary>
        /// Checks, in order: connectivity, subscription, item, card, numeric quantity, then the
        /// placeholder card. Each failed check shows an alert and returns with the button enabled
        /// again. Only after all pass does it ask for confirmation and post the sale. Token,
        /// Configuration and the billing account come from the MainViewModel singleton.
        /// </summary>
        async void RechargeSave()
        {
            try
            {
                var mainViewModel = MainViewModel.GetInstance();
                var Token = mainViewModel.Token;
                var configuration = mainViewModel.Configuration;

                // Cleared before the first await. Every return below, and the catch, sets it back
                // to true.
                this.IsEnableButton = false;
                var checkconnection = await this.apiService.CheckConnection();

                if (!checkconnection.IsSuccess)
                {
                    this.IsEnableButton = true;
                    await Application.Current.MainPage.DisplayAlert("error connection", checkconnection.Message, "acceptar");
                    return;
                }
                if (this.subscriptionNumberSelect == null)
                {
                    IsEnableButton = true;
                    await Application.Current.MainPage.DisplayAlert("Información", "Debe de seleccionar la suscripción.", "acceptar");
                    return;
                }

                if (this.availableRechargesToBuySelect == null)
                {
                    IsEnableButton = true;
                    await Application.Current.MainPage.DisplayAlert("Información", "Debe de seleccionar un item de recarga.", "acceptar");
                    return;
                }

                if (this.personAccountSelect == null)
                {
                    IsEnableButton = true;
                    await Application.Current.MainPage.DisplayAlert("Información", "Debe de seleccionar una tarjeta de crédito.", "acceptar");
                    return;
                }

                // Fails while SelectQuantity is null, which it stays until a quantity is picked,
                // or while it holds non-numeric text.
                if (!int.TryParse(SelectQuantity, out int quantityNumber))
                {
                    IsEnableButton = true;
                    await Application.Current.MainPage.DisplayAlert("Información", "El Campo Cantidad es solo númerico.", "acceptar");
                    return;
                }
                // -1 marks the placeholder GetPersonAccountsAsync adds when no validated card
                // exists. Unlike the earlier checks, this one shows the alert before re-enabling
                // the button.
                if (this.personAccountSelect.PersonAccountId == -1)
                {
                    await Application.Current.MainPage.DisplayAlert("Información", "No tiene tarjeta registrada", "Aceptar");
                    IsEnableButton = true;
                    return;
                }

                // A two-button DisplayAlert returns true for "confirmar". Choosing "Cancelar"
                // skips to the re-enable at the end of the try.
                var response = await Application.Current.MainPage.DisplayAlert("Confirmación", "Por favor confirmar", "confirmar", "Cancelar");
                if (response)
                {
                    var quantity = SelectQuantity;

                    // Quantity is parsed from SelectQuantity, and Total multiplies the unit price by
                    // it.
                    var model = new RechargeSalesViewModel
                    {
                        BillingAccountId = mainViewModel.MenuTop.BillingAccountSelect.BillingAccountId,
                        CustomerId = Token.CustomerId,
                        Email = Token.UserName,
                        LastDigits = this.personAccountSelect.LastDigits,
                        PersonAccountId = this.personAccountSelect.PersonAccountId,
                        SubscriptionId = this.subscriptionNumberSelect.SubscriptionId,
                        SalesItemId = this.AvailableRechargesToBuySelect.SalesItemId,
                        Quantity = int.Parse(quantity),
                        Userid = Token.UserId,
                        Username = Token.UserName,
                        SalesitemDesc = this.availableRechargesToBuySelect.ShortName + "," + this.AvailableRechargesToBuySelect.Description + " " + this.AvailableRechargesToBuySelect.SITotalWTax.ToString("n"),
                        Total = (double)(this.availableRechargesToBuySelect.SITotalWTax * int.Parse(quantity)),
                        Origin = "Mobile"
                    };


                    // The loading popup is pushed only after confirmation. Each branch below pops
                    // it, and the catch clears all popups.
                    await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);

                    // With an empty controller the URL is the prefix alone. On success Result
                    // carries the Resultviewmodel the cast picks up; on failure Result holds no
                    // Resultviewmodel, so the cast gives null.
                    var response2 = await this.apiService.Post(configuration.UrlBase, "api/subscription-ExecuteRechargeSales", "", "bearer", Token.AccessToken, model);
                    var message = response2.Result as Resultviewmodel;
                    if (response2.IsSuccess)
                    {
                        // Success false with an AuthorizationCode is still reported as a completed
                        // recharge with that confirmation number, and leads to CustomerPage.
                        // Without a code, the server message is shown and the page stays open for
                        // another try.
                        if (!message.Success)
                        {
                            await PopupNavigation.Instance.PopAsync(true);
                            if (string.IsNullOrEmpty(message.AuthorizationCode))
                            {
                                await Application.Current.MainPage.DisplayAlert("Información", $"{message.Message}", "Aceptar");
                                IsEnableButton = true;
                                return;
                            }
                            await Application.Current.MainPage.DisplayAlert("Información", $"Estimado cliente: Su recarga fue realizada con éxito. Su número de confirmación es {message.AuthorizationCode}", "Aceptar");
                            IsEnableButton = true;
                            mainViewModel.Customer = new CustomerViewModel();
                            App.Master.Detail = new NavigationPage(new CustomerPage());
                            return;

                        }

                        // Success true navigates straight to CustomerPage with no alert. A fresh
                        // CustomerViewModel replaces the cached one first, so the customer page
                        // starts from new state.
                        await PopupNavigation.Instance.PopAsync(true);
                        mainViewModel.Customer = new CustomerViewModel();
                        App.Master.Detail = new NavigationPage(new CustomerPage());
                        this.IsEnableButton = true;
                        

                    }
                    else
                    {
                        // message is null here, so the Response's own Message is shown after "La
                        // Recarga". The alert appears while the loading popup is still up, and the
                        // popup is popped afterwards.
                        await Application.Current.MainPage.DisplayAlert("Información", $"La Recarga {message?.Message ?? response2.Message}", "Aceptar");
                        await PopupNavigation.Instance.PopAsync(true);
                        this.IsEnableButton = true;
                        return;
                    }
                }
                IsEnableButton = true;
                return;

            }
            catch (Exception ex)
            {
                // PopAllAsync clears the loading popup whether or not it was pushed. This covers,
                // for example, a missing MenuTop selection while the sale model is built.
                await PopupNavigation.PopAllAsync(true);
                IsEnableButton = true;
                await Application.Current.MainPage.DisplayAlert("Información", ex.Message, "Aceptar");
            }
        }

        /// <summary>
        /// Resets the selections through their setters. Because AvailableRechargesToBuySelect only
        /// recomputes for a non-null item, AmountDesc and AmountRechargeDesc keep their text.
        /// </summary>
        private void CleanField()
        {
            this.SubscriptionNumberSelect = null;
            this.AvailableRechargesToBuySelect = null;
            this.PersonAccountSelect = null;
            this.Quantity = "1";
        }

        #endregion

        #region Function


        /// <summary>
        /// Loads the subscriptions for the selected billing account and customer into Suscriptions
        /// behind a loading popup. A connectivity failure or a failed call closes the popup and
        /// shows an alert. Exceptions are caught with no message.
        /// </summary>
        private async void getSubcripcionList()
        {
            try
            {
                var mainViewModel = MainViewModel.GetInstance();

                // The ?. makes the whole chain an int?, so this returns early only when MenuTop is
                // null. A null BillingAccountSelect throws instead and lands in the catch.
                if (mainViewModel.MenuTop?.BillingAccountSelect.BillingAccountId == null)
                    return;

                var Token = mainViewModel.Token;

                var configuration = mainViewModel.Configuration;
                var billingaccountid = mainViewModel.MenuTop.BillingAccountSelect.BillingAccountId;
                var customerid = mainViewModel.Token.CustomerId;

                await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);

                var checkconnection = await this.apiService.CheckConnection();
                if (!checkconnection.IsSuccess)
                {
                    await PopupNavigation.Instance.PopAsync(true);
                    await Application.Current.MainPage.DisplayAlert("error connection", checkconnection.Message, "Aceptar");
                    return;
                }
                // controller carries the query string. Billing account 12 and customer 7 request
                // "api/subscription-subscriptionlist?Billingaccountid=12&&customerid=7".
                var res = await this.apiService.GetList<SuscriptionViewModel>(configuration.UrlBase, $"api/subscription-subscriptionlist", $"?Billingaccountid={billingaccountid}&&customerid={customerid}", Token.AccessToken);
                var subscriptions = res.Result as List<SuscriptionViewModel>;


                // Built from the list cast out of Result; when the call fails, that list is null, so
                // the popup is closed and the failure shown.
                if (subscriptions == null)
                {
                    await PopupNavigation.Instance.PopAsync(true);
                    await Application.Current.MainPage.DisplayAlert("Información", res.Message, "Aceptar");
                    return;
                }
                Suscriptions = new ObservableCollection<SuscriptionViewModel>(subscriptions);
                await PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Keeps only cards whose EnumName is exactly "Validated". When none remain, a placeholder
        /// is added whose LastDigits holds the notice text, so the picker shows the notice and
        /// RechargeSave rejects the placeholder's id of -1.
        /// </summary>
        private async void GetPersonAccountsAsync()
        {
            List<PersonAccountViewModel> Paccount = await CustomerData.GetPersonAccountsAsync(this.apiService);

            Paccount = Paccount.Where(p => p.EnumName == "Validated").ToList();

            if (Paccount.Count <= 0)
            {
                Paccount.Add(new PersonAccountViewModel()
                {
                    LastDigits = "No tiene tarjeta registrada",
                    PersonAccountId = -1
                });
            }



            PersonAccount = new ObservableCollection<PersonAccountViewModel>(Paccount);
        }
        #endregion

    }
}
