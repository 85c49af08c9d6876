namespace AutoServicio.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System.Windows.Input;
    using AutoServicio.Helpers;
    using AutoServicio.Models;
    using AutoServicio.Models.Result;
    using AutoServicio.Models.Validation;
    using AutoServicio.Services;
    using AutoServicio.Views;
    using GalaSoft.MvvmLight.Command;
    using Rg.Plugins.Popup.Services;
    using Xamarin.Forms;

    /// <summary>
    /// Registers a new card for the customer; the portal keeps it as Created.
    /// </summary>
    public class CreditCardNewViewModel : BaseViewModel
    {
        #region Attributes
        private ApiService apiService;
        private List<BankViewModel> bankList;
        private BankViewModel bankSelect;
        private string nickName;
        private string plainTextAccountNumber;
        private string securityCode;
        private string expMonth;
        private string expYear;
        #endregion

        #region Properties
        public List<BankViewModel> BankList
        {
            get { return this.bankList; }
            set { SetValue(ref this.bankList, value); }
        }

        public BankViewModel BankSelect
        {
            get { return this.bankSelect; }
            set { SetValue(ref this.bankSelect, value); }
        }

        public string NickName
        {
            get { return this.nickName; }
            set { SetValue(ref this.nickName, value); }
        }

        public string PlainTextAccountNumber
        {
            get { return this.plainTextAccountNumber; }
            set { SetValue(ref this.plainTextAccountNumber, value); }
        }

        public string SecurityCode
        {
            get { return this.securityCode; }
            set { SetValue(ref this.securityCode, value); }
        }

        public string ExpMonthSelect
        {
            get { return this.expMonth; }
            set { SetValue(ref this.expMonth, value); }
        }

        public string ExpYearSelect
        {
            get { return this.expYear; }
            set { SetValue(ref this.expYear, value); }
        }

        public ObservableCollection<string> Months { get; set; }

        public ObservableCollection<string> Years { get; set; }
        #endregion

        #region Constructors
        public CreditCardNewViewModel()
        {
            this.apiService = new ApiService();
            this.Months = new ObservableCollection<string>(Enumerable.Range(1, 12).Select(i => i.ToString("00")));
            this.Years = new ObservableCollection<string>(Enumerable.Range(2018, 982).Select(i => i.ToString()));
            this.LoadBanks();
        }
        #endregion

        #region Commands
        public ICommand SavedCredictCardCommand
        {
            get { return new RelayCommand(this.PersonAccountSave); }
        }

        private async void PersonAccountSave()
        {
            var token = MainViewModel.GetInstance().Token;
            var personAccount = new PersonAccountViewModel
            {
                PersonId = token.PersonId,
                BankId = this.BankSelect?.BankId ?? 0,
                PlainTextAccountNumber = this.PlainTextAccountNumber,
                NickName = this.NickName,
                SecurityCode = this.SecurityCode,
                Username = token.UserName,
                CustomerName = token.CustomerName,
                UserId = token.UserId,
                Origin = "Mobile"
            };

            // The same rules as the update, then a bank, a 16-digit number and an expiry.
            var errors = new StringBuilder();
            foreach (var error in new FluentValidationPersonAccountUpdate().Validate(personAccount).Errors)
            {
                errors.Append(error.ErrorMessage + "\n");
            }
            if (this.BankSelect == null)
            {
                errors.Append("Debe de seleccionar el banco.\n");
            }
            if (string.IsNullOrEmpty(this.PlainTextAccountNumber) || this.PlainTextAccountNumber.Length != 16 || !this.PlainTextAccountNumber.All(char.IsDigit))
            {
                errors.Append("El número de tarjeta debe contener 16 dígitos.\n");
            }
            if (this.ExpMonthSelect == null || this.ExpYearSelect == null)
            {
                errors.Append("Debe de seleccionar la fecha de expiración.\n");
            }
            if (errors.Length > 0)
            {
                await Application.Current.MainPage.DisplayAlert("Información", errors.ToString(), "Aceptar");
                return;
            }

            if (!await Application.Current.MainPage.DisplayAlert("Información", "Estimado cliente, por favor de confirmar el registro de su tarjeta", "Confirmar", "Cancelar"))
            {
                return;
            }

            personAccount.ExpMonth = byte.Parse(this.ExpMonthSelect);
            personAccount.ExpYear = short.Parse(this.ExpYearSelect);
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
            var response = await this.apiService.Post(new ConfigurationApp().UrlBase, "api/customer-PersonAccCreateOrUpdate", "", "", "", personAccount);
            var answer = response.Result as Resultviewmodel;
            await PopupNavigation.Instance.PopAsync(true);
            if (!response.IsSuccess || !answer.Success)
            {
                var sb = new StringBuilder();
                foreach (var error in response.Errors)
                {
                    sb.Append(error + "\n");
                }
                await Application.Current.MainPage.DisplayAlert("Información", answer?.Message ?? (sb.Length > 0 ? sb.ToString() : response.Message), "Aceptar");
                return;
            }

            await Application.Current.MainPage.DisplayAlert("Información", answer.Message, "Aceptar");
            var mainview = MainViewModel.GetInstance();
            mainview.CreditCardList = new CreditCardListViewModel();
            App.Master.Detail = new NavigationPage(new CreditCardListPage());
        }
        #endregion

        #region Methods
        private async void LoadBanks()
        {
            this.BankList = await CustomerData.getBankList();
        }
        #endregion
    }
}
