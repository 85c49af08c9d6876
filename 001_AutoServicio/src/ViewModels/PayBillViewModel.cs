/*
 * Lets the customer pay an amount toward one of MenuTop's billing accounts with one of their
 * validated cards. Construction copies MenuTop's accounts and selects the one MenuTop has
 * selected. It then starts loading cards without waiting for them. The Paid command checks the
 * card, the amount and a confirmation, then posts the payment behind a loading popup. On success
 * it reloads balances into MenuTop's accounts and shows the customer page. IsEnableButton goes off
 * when the command starts and back on before each return.
 */
namespace AutoServicio.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System.Windows.Input;
    using AutoServicio.Helpers;
    using AutoServicio.Models;
    using AutoServicio.Models.Result;
    using AutoServicio.Services;
    using AutoServicio.Views;
    using GalaSoft.MvvmLight.Command;
    using Rg.Plugins.Popup.Services;
    using Xamarin.Forms;

    /// <summary>
    /// Pays an amount of a billing account's bill with one of the customer's validated cards.
    /// </summary>
    public class PayBillViewModel : BaseViewModel
    {
        #region Attributes
        /// <summary>
        /// One instance serves the card load, the connection check and the payment post.
        /// </summary>
        private ApiService apiService;
        private BillingAccountModel billingAccountSelect;
        private int billingAccountSelectedIndex;
        private ObservableCollection<PersonAccountViewModel> personAccount;
        private PersonAccountViewModel personAccountSelect;
        private string otherAmount;
        private bool isEnableButton;
        #endregion

        #region Properties
        public ObservableCollection<BillingAccountModel> BillingAccount { get; set; }

        public BillingAccountModel BillingAccountSelect
        {
            get { return this.billingAccountSelect; }
            set
            {
                // Balance and Overdue are computed from the selected account and have no fields of
                // their own, so these notifications are what make bound views read them again.
                SetValue(ref this.billingAccountSelect, value);
                OnPropertyChanged(nameof(this.Balance));
                OnPropertyChanged(nameof(this.Overdue));
            }
        }

        public int BillingAccountSelectedIndex
        {
            get { return this.billingAccountSelectedIndex; }
            set
            {
                SetValue(ref this.billingAccountSelectedIndex, value);
                // An index outside the list is stored but leaves the selection as it was, such as
                // -1 from IndexOf when MenuTop's selection is not in the copy. At construction
                // that selection is null, so Balance and Overdue show empty strings.
                if (value >= 0 && value < this.BillingAccount.Count)
                {
                    this.BillingAccountSelect = this.BillingAccount[value];
                }
            }
        }

        /// <summary>
        /// Example: a SymbolicRepresentation of "$ " and a balance of 1234.5 give "$1,234.50" under
        /// an en-US culture, since "n" uses the current culture's separators and two decimals.
        /// </summary>
        public string Balance => this.billingAccountSelect == null ? string.Empty : this.billingAccountSelect.SymbolicRepresentation.Trim() + this.billingAccountSelect.Balance.ToString("n");

        public string Overdue => this.billingAccountSelect == null ? string.Empty : this.billingAccountSelect.SymbolicRepresentation.Trim() + this.billingAccountSelect.Overdue.ToString("n");

        public ObservableCollection<PersonAccountViewModel> PersonAccount
        {
            get { return this.personAccount; }
            set { SetValue(ref this.personAccount, value); }
        }

        public PersonAccountViewModel PersonAccountSelect
        {
            get { return this.personAccountSelect; }
            set { SetValue(ref this.personAccountSelect, value); }
        }

        public string OtherAmount
        {
            get { return this.otherAmount; }
            set { SetValue(ref this.otherAmount, value); }
        }

        public bool IsEnableButton
        {
            get { return this.isEnableButton; }
            set { SetValue(ref this.isEnableButton, value); }
        }
        #endregion

        #region Constructors
        public PayBillViewModel()
        {
            this.apiService = new ApiService();
            var menuTop = MainViewModel.GetInstance().MenuTop;
            this.BillingAccount = new ObservableCollection<BillingAccountModel>(menuTop.BillingAccount);
            // Must follow the copy above, because the index setter reads BillingAccount.
            this.BillingAccountSelectedIndex = this.BillingAccount.IndexOf(menuTop.BillingAccountSelect);
            this.IsEnableButton = true;
            // Not awaited: PersonAccount stays null until the cards arrive, and a payment tried
            // before a card is chosen stops at the first check in Paid.
            this.GetPersonAccountsAsync();
        }
        #endregion

        #region Commands
        public ICommand CommandPaid
        {
            get { return new RelayCommand(this.Paid); }
        }

        private async void Paid()
        {
            // Turned off first so the button cannot start a second payment while this one awaits
            // alerts and network calls; each early return turns it back on.
            this.IsEnableButton = false;
            if (this.PersonAccountSelect == null)
            {
                this.IsEnableButton = true;
                await Application.Current.MainPage.DisplayAlert("Información", "Debe de seleccionar una tarjeta de crédito.", "Aceptar");
                return;
            }

            // Rejects text that does not parse as a decimal under the current culture, such as
            // empty or "abc", and zero or negative amounts such as "-5".
            if (!decimal.TryParse(this.OtherAmount, out decimal amount) || amount <= 0)
            {
                this.IsEnableButton = true;
                await Application.Current.MainPage.DisplayAlert("Información", "Debe de introducir un monto mayor a cero.", "Aceptar");
                return;
            }

            if (!await Application.Current.MainPage.DisplayAlert("Confirmación", "Por favor confirmar", "confirmar", "Cancelar"))
            {
                this.IsEnableButton = true;
                return;
            }

            var mainViewModel = MainViewModel.GetInstance();
            var token = mainViewModel.Token;
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
            var connection = await this.apiService.CheckConnection();
            if (!connection.IsSuccess)
            {
                await PopupNavigation.Instance.PopAsync(true);
                this.IsEnableButton = true;
                await Application.Current.MainPage.DisplayAlert("Error conexión", connection.Message, "Aceptar");
                return;
            }

            // LastFourDigits keeps the last four characters of LastDigits, so "************4321"
            // gives "4321"; Email is filled from the token's UserName, like Username.
            var payment = new PaymentProcessViewModel
            {
                Amount = amount,
                BillingAccountId = this.BillingAccountSelect.BillingAccountId,
                CustomerId = token.CustomerId,
                PersonAccountId = this.PersonAccountSelect.PersonAccountId,
                LastFourDigits = this.PersonAccountSelect.LastDigits.Substring(this.PersonAccountSelect.LastDigits.Length - 4),
                ExpirationDate = this.PersonAccountSelect.ExpirationDate,
                UserId = token.UserId,
                Username = token.UserName,
                CustomerName = token.CustomerName,
                Email = token.UserName,
                CurrencyDesc = this.BillingAccountSelect.SymbolicRepresentation.Trim(),
                Origin = "Mobile"
            };
            var response = await this.apiService.Post(mainViewModel.Configuration.UrlBase, "api/billingaccount-PaymentProcess", "", "bearer", token.AccessToken, payment);
            var result = response.Result as Resultviewmodel;
            await PopupNavigation.Instance.PopAsync(true);
            this.IsEnableButton = true;

            if (!response.IsSuccess || !result.Success)
            {
                var errors = new StringBuilder();
                foreach (var error in response.Errors)
                {
                    errors.Append(error + "\n");
                }
                // The message prefers the result's Message, then the response errors each followed
                // by a newline, then response.Message; for example, a null result with errors A
                // and B shows A and B on their own lines.
                await Application.Current.MainPage.DisplayAlert("Información", result?.Message ?? (errors.Length > 0 ? errors.ToString() : response.Message), "Aceptar");
                return;
            }

            await Application.Current.MainPage.DisplayAlert("Información", result.Message, "Aceptar");

            // The paid figures are read again from the portal into the accounts the pages show.
            var accounts = await mainViewModel.Login.LoadBillingAccount() ?? new List<BillingAccountModel>();
            // A null list from LoadBillingAccount became empty above, leaving every balance
            // unchanged; accounts are matched by BillingAccountId, and one missing from the
            // reloaded list keeps its old figures.
            foreach (var account in mainViewModel.MenuTop.BillingAccount)
            {
                var paid = accounts.FirstOrDefault(a => a.BillingAccountId == account.BillingAccountId);
                if (paid != null)
                {
                    account.Balance = paid.Balance;
                    account.Overdue = paid.Overdue;
                }
            }

            // The new CustomerViewModel is set before the detail is replaced, and putting a fresh
            // NavigationPage into App.Master's detail drops the pages stacked in the old one, this
            // payment page included.
            mainViewModel.Customer = new CustomerViewModel();
            App.Master.Detail = new NavigationPage(new CustomerPage());
        }
        #endregion

        #region Methods
        /// <summary>
        /// Only cards whose EnumName is "Validated" can pay.
        /// </summary>
        private async void GetPersonAccountsAsync()
        {
            var accounts = await CustomerData.GetPersonAccountsAsync(this.apiService);
            // EnumName is compared exactly, so a card whose state differs only in letter case is
            // left out.
            this.PersonAccount = new ObservableCollection<PersonAccountViewModel>(accounts.Where(p => p.EnumName == "Validated"));
        }
        #endregion
    }
}
