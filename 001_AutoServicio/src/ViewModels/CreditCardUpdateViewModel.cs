/*
 * Backs the screen that edits one saved payment card and runs its lifecycle actions: saving
 * nickname and expiry, sending and submitting a validation code, restarting and cancelling. The
 * constructor keeps the card record it is given, sets the button flags from its status name and
 * fills the month and year pickers. Each action command then asks the user to confirm, shows a
 * loading popup, posts a request through ApiService, and removes the popup again before returning.
 * Successful actions replace CreditCardList on the MainViewModel singleton and put a new card list
 * page into App.Master.Detail, so the list is rebuilt rather than updated in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using AutoServicio.Helpers;
using AutoServicio.Models;
using AutoServicio.Models.Validation;
using AutoServicio.Services;
using GalaSoft.MvvmLight.Command;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace AutoServicio.ViewModels
{
    public class CreditCardUpdateViewModel:BaseViewModel
    {

        #region declare parameters

        /// <summary>
        /// Created once in the constructor and shared by every command and by LoadPersonAccount.
        /// </summary>
        ApiService apiService;
        /// <summary>
        /// Checks the update payload before it is posted; PersonAccountSave is the only caller.
        /// </summary>
        readonly FluentValidation.IValidator<PersonAccountViewModel> validator;
        string nickName;
        string expMonth;
        string expYear;
        string securityCode;
        int personAccountId;
        /// <summary>
        /// Backing fields for the button flags, which VisibleButton sets from the card's status
        /// name.
        /// </summary>
        bool created;
        bool sendCodeValidate;
        bool restarts;
        bool cancel;
        #endregion

        #region
        /// <summary>
        /// The card passed to the constructor. SendCodeValidated, Restart, Cancelled and
        /// SumitValidation read the account id, person id and status from it, not from the editable
        /// properties.
        /// </summary>
        PersonAccountViewModel _personAccount;
        /// <summary>
        /// Supplies the base URL for save, send code, restart and cancel; SumitValidation and
        /// LoadPersonAccount take UrlBase from MainViewModel.Configuration instead.
        /// </summary>
        ConfigurationApp configurationApp;
        #endregion

        #region properties 

        public int PersonAccountId
        {
            get { return personAccountId; }
            set { SetValue(ref personAccountId, value); }
        }
        public string NickName
        {
            get { return nickName; }
            set { SetValue(ref nickName, value); }
        }
        /// <summary>
        /// Holds a two-digit string such as "07", matching the Months entries; PersonAccountSave
        /// parses it to a byte, so the value must be numeric.
        /// </summary>
        public string ExpMonthSelect
        {
            get { return expMonth; }
            set { SetValue(ref expMonth, value); }
        }
        /// <summary>
        /// Holds a four-digit string matching the Years entries; PersonAccountSave parses it to a
        /// short.
        /// </summary>
        public string ExpYearSelect
        {
            get { return expYear; }
            set { SetValue(ref expYear, value); }
        }
        public string SecurityCode
        {
            get { return securityCode; }
            set { SetValue(ref securityCode, value); }
        }
        public ObservableCollection<string> Months { get; set; }
        public ObservableCollection<string> Years { get; set; }
        #endregion
        #region commands

        /// <summary>
        /// Each read of the property builds a new RelayCommand around the same handler.
        /// </summary>
        public System.Windows.Input.ICommand SavedCredictCardCommand
        {
            get
            {
                return new RelayCommand(PersonAccountSave);
            }
        }

        /// <summary>
        /// Saves the edited nickname, security code and expiry for the card held in
        /// PersonAccountId, after a confirmation prompt. Cancelling the prompt leaves everything
        /// unchanged.
        /// </summary>
        private async void PersonAccountSave()
        {
           var answsaved= await Application.Current.MainPage.DisplayAlert("Información", "Estimado cliente, por favor de confirmar los cambios realizado a su tarjeta", "Confirmar", "Cancelar");
            if (answsaved)
            {
                // The month and year strings are parsed here, before the loading popup is pushed,
                // so a non-numeric value throws without leaving a popup on screen.
                var personaccountupdate = new PersonAccountViewModel
                {
                    PersonAccountId = this.PersonAccountId,
                    SecurityCode = this.SecurityCode,
                    NickName = this.NickName,
                    ExpMonth = byte.Parse(this.ExpMonthSelect),
                    ExpYear = short.Parse(this.ExpYearSelect),
                };


                
                // loading view
                await PopupNavigation.Instance.PushAsync(new Views.LoadingPopup(), true);
                // Validation runs after the popup is pushed, so both the valid and invalid
                // branches must pop it before showing any alert.
                var validResult = validator.Validate(personaccountupdate);
                if (validResult.IsValid)
                {

                    // The update goes to the create-or-update endpoint with the three string
                    // arguments left empty, unlike the other posts in this class, which pass
                    // "Bearer".
                    var response = await apiService.Post<PersonAccountViewModel>(configurationApp.UrlBase, "api/customer-PersonAccCreateOrUpdate", "", "", "", personaccountupdate);

                    // The as cast yields null if the result is of any other type.
                    var answer = response.Result as Models.Result.Resultviewmodel;

                    if (response.IsSuccess)
                    {
                        // A request that succeeds can still be refused by the backend; then its
                        // message is shown and the user stays on the edit screen.
                        if (answer.Success == false)
                        {
                            await PopupNavigation.Instance.PopAsync(true);

                            await Application.Current.MainPage.DisplayAlert("Información",answer.Message, "Aceptar");

                            return;
                        }

                        await PopupNavigation.Instance.PopAsync(true);

                        await Application.Current.MainPage.DisplayAlert("Información", "Estimado Cliente, sus datos han sido actualizado correctamente. ", "Aceptar");



                        // After a successful save the list view model and page are recreated so
                        // the list is reloaded with the new values.
                        var mainview = MainViewModel.GetInstance();
                        mainview.CreditCardList = new CreditCardListViewModel();
                        App.Master.Detail = new NavigationPage(new Views.CreditCardListPage());
                        
                    }
                    else if (!response.IsSuccess)
                    {

                        // Joins every error with a trailing newline; errors "A" and "B" give
                        // "A\nB\n" in one alert.
                        var sb = new StringBuilder();
                        foreach (var error in response.Errors)
                        {
                            sb.Append(error + "\n"); // at end of each line new line
                        }
                        await PopupNavigation.Instance.PopAsync(true);
                        await Application.Current.MainPage.DisplayAlert("Información", sb.ToString(), "Acceptar");
                       
                        return;
                    }

                    await PopupNavigation.Instance.PopAsync(true);
                    return;
                }
                else
                {
                    // The validator's error messages are joined the same way so that all failed
                    // rules show in a single alert.
                    var errores = validResult.Errors;

                    var sb = new StringBuilder();
                    foreach (var error in errores)
                    {
                        sb.Append(error.ErrorMessage + "\n"); // at end of each line new line
                    }

                    await PopupNavigation.Instance.PopAsync(true);

                    await Application.Current.MainPage.DisplayAlert("Información", sb.ToString(), "Aceptar");
                    return;
                }

            }
                

        }

        public System.Windows.Input.ICommand ValidatedCommand
        {
            get
            {
                return new RelayCommand(Validated);
            }
        }

        /// <summary>
        /// Opens the popup where the codes are entered; CancelCommad closes it and
        /// SumitValidationCommand submits the codes.
        /// </summary>
        private async void Validated()
        {
            await PopupNavigation.Instance.PushAsync(new Views.CreditCardValidatePopupView(), true);
        }
        public System.Windows.Input.ICommand SendCodeValidatedCommand
        {
            get
            {
                return new RelayCommand(SendCodeValidated);
            }
        }

        /// <summary>
        /// Asks the backend to send a validation code for the stored card's account id, after a
        /// confirmation prompt.
        /// </summary>
        private async void SendCodeValidated()
        {
            var answersendcode = await Application.Current.MainPage.DisplayAlert("Información", "Estimado cliente, por favor de confirmar el envío del código de validación", "Confirmar", "Cancelar");
            if(answersendcode == true)
            {
                var personaccountsendconfirmation = new PersonAccntSendConfirmationViewModel
                {
                    PersonAccountId = this._personAccount.PersonAccountId,
                };

                await PopupNavigation.Instance.PushAsync(new Views.LoadingPopup(), true);

                // Posted with "Bearer" but with an empty token argument.
                var response = await apiService.Post<PersonAccntSendConfirmationViewModel>(configurationApp.UrlBase, "api/customer-SendConfirmation", "", "Bearer", "", personaccountsendconfirmation);

                var answer = response.Result as Models.Result.Resultviewmodel;

                if (response.IsSuccess)
                {
                    
                    // When Success is true, the user stays on this screen after the message. When
                    // it is false, the message is shown while the loading popup is still up, the
                    // card list is rebuilt, and only then is the popup removed.
                    if (answer.Success == true)
                    {
                        await PopupNavigation.Instance.PopAsync(true);
                        await Application.Current.MainPage.DisplayAlert("Información", answer.Message, "Aceptar");
                        //Message Success
                        return;
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Información", answer.Message, "Aceptar");
                        var mainview = MainViewModel.GetInstance();
                        mainview.CreditCardList = new CreditCardListViewModel();
                        App.Master.Detail = new NavigationPage(new Views.CreditCardListPage());
                        await PopupNavigation.Instance.PopAsync(true);
                        return;
                    }
                }
                else
                {
                    // A failed request shows response.Message rather than a backend result
                    // message.
                    await PopupNavigation.Instance.PopAsync(true);
                    await Application.Current.MainPage.DisplayAlert("Información", response.Message, "Aceptar");
                }

            }
        }

        public System.Windows.Input.ICommand RestartCommand
        {
            get
            {
                return new RelayCommand(Restart);
            }
        }

        /// <summary>
        /// Restarts the card after confirmation, sending the ids and status name from the original
        /// record together with the user id and name from the singleton's token.
        /// </summary>
        private async void Restart()
        {
            var answrestart = await Application.Current.MainPage.DisplayAlert("Información", "Estimado cliente, por favor de confirmar para reiniciar su tarjeta", "Confirmar", "Cancelar");
            if(answrestart == true)
            {
                var tokenResponse = MainViewModel.GetInstance().Token;

                // PersonAccountStatus carries the status name as it was when this view model was
                // built, not a value read again from the server.
                var personaccountrestart = new PersonAccountRestartViewModel
                {
                    PersonId = this._personAccount.PersonId,
                    PersonAccountId = this._personAccount.PersonAccountId,
                    PersonAccountStatus = this._personAccount.EnumName,
                    UserId = tokenResponse.UserId,
                    Username =tokenResponse.UserName
                };

                await PopupNavigation.Instance.PushAsync(new Views.LoadingPopup(), true);

                var response = await apiService.Post<PersonAccountRestartViewModel>(configurationApp.UrlBase, "api/customer-PersonAccountRestart", "", "Bearer", "", personaccountrestart);
               
                var answer = response.Result as Models.Result.Resultviewmodel;

                if (response.IsSuccess)
                {
                    // A backend refusal removes the popup, shows its message and keeps the user on
                    // this screen.
                    if (answer.Success == false)
                    {
                        await PopupNavigation.Instance.PopAsync(true);
                        await Application.Current.MainPage.DisplayAlert("Información", answer.Message, "Aceptar");

                        return;
                    }
                    // On success the popup is removed first, then the backend message is shown,
                    // then the card list is rebuilt.
                    await PopupNavigation.Instance.PopAsync(true);
                    
                    await Application.Current.MainPage.DisplayAlert("Información", answer.Message, "Aceptar");
                    var mainview = MainViewModel.GetInstance();
                    mainview.CreditCardList = new CreditCardListViewModel();
                    App.Master.Detail = new NavigationPage(new Views.CreditCardListPage());

                    return;
                }

                // This is reached only when the request fails. The loading popup is removed and the
                // failure is shown.
                await PopupNavigation.Instance.PopAsync(true);
                await Application.Current.MainPage.DisplayAlert("Información", response.Message, "Aceptar");
            }
        }

        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(Cancelled);
            }
        }

        /// <summary>
        /// Cancels the card after confirmation; it builds the same kind of payload as Restart and
        /// follows the same popup and navigation steps.
        /// </summary>
        private async void Cancelled()
        {
            var ansewr = await Application.Current.MainPage.DisplayAlert("Información", "Estimado cliente, por favor de confirmar la cancelación de su tarjeta", "Confirmar", "Cancelar");
            if(ansewr == true)
            {
                var tokenResponse = MainViewModel.GetInstance().Token;

                var personaccountcancel = new PersonAccountCancelationViewModel
                {
                    PersonId=this._personAccount.PersonId,
                    PersonAccountId=this._personAccount.PersonAccountId,
                    PersonAccountStatus=this._personAccount.EnumName,
                    UserId=tokenResponse.UserId,
                    Username= tokenResponse.UserName
                };

                // loading view
                await PopupNavigation.Instance.PushAsync(new Views.LoadingPopup(), true);

                // Posts to the cancellation endpoint with "Bearer" and an empty token argument.
                var response = await apiService.Post<PersonAccountCancelationViewModel>(configurationApp.UrlBase, "api/customer-PersonAccountCancelation", "", "Bearer", "", personaccountcancel);

                var answer = response.Result as Models.Result.Resultviewmodel;

                if (response.IsSuccess)
                {
                    // When the backend reports Success false, the user stays on this screen with
                    // its message. After a successful cancellation the message is shown and the
                    // card list is rebuilt.
                    if (answer.Success == false)
                    {
                        await PopupNavigation.Instance.PopAsync(true);
                        await Application.Current.MainPage.DisplayAlert("Información", answer.Message, "Aceptar");
                        //Message Error
                        return;
                    }
                    else
                    {
                        await PopupNavigation.Instance.PopAsync(true);
                        await Application.Current.MainPage.DisplayAlert("Información", answer.Message, "Aceptar");
                        var mainview = MainViewModel.GetInstance();
                        mainview.CreditCardList = new CreditCardListViewModel();
                        App.Master.Detail = new NavigationPage(new Views.CreditCardListPage());
                        return;
                    }
                }
                else
                {
                    await PopupNavigation.Instance.PopAsync(true);
                    await Application.Current.MainPage.DisplayAlert("Información", response.Message, "Aceptar");
                }
            }
            
        }



        /// <summary>
        /// The command name is spelled this way and must match any binding that uses it.
        /// </summary>
        public System.Windows.Input.ICommand SumitValidationCommand
        {
            get
            {
                return new RelayCommand(SumitValidation);
            }
        }

        /// <summary>
        /// Submits the validation code and authorization number entered in the popup.
        /// </summary>
        private async void SumitValidation()
        {
            // The request is refused only when both codes are zero; CodeValidate 0 with CodeAutho
            // 1234 passes this check and is sent.
            if (this.CodeAutho == 0 && this.CodeValidate == 0)
            {
                await Application.Current.MainPage.DisplayAlert("Información", "El código de validación y/o el código de authorizació es inválido", "Aceptar");
                return;
            }
            var mainview = MainViewModel.GetInstance();
            var tokenresponse = mainview.Token;
            var configuration = mainview.Configuration;
            // The connection is checked before the loading popup is pushed, so this early return
            // has no popup to remove.
            var connection = await this.apiService.CheckConnection();
            //Connection
            if (!connection.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("error connection", connection.Message, "aceptar");
                return;
            }
            // The payload combines the entered codes with the stored account id and the customer,
            // person and user data from the token; Email is filled with the user name.
            var personAccountCode = new PersonAccountCodeValidateViewModel
            {
                ValCode = this.CodeValidate,
                AppNumber = this.CodeAutho,
                PersonAccountId = _personAccount.PersonAccountId,
                CustomerId = tokenresponse.CustomerId.ToString(),
                PersonId = tokenresponse.PersonId,
                UserId = tokenresponse.UserId,
                Username = tokenresponse.UserName,
                Email = tokenresponse.UserName,
                CustomerName=tokenresponse.CustomerName
            };

            await PopupNavigation.Instance.PushAsync(new Views.LoadingPopup(), true);


            // Unlike the other posts in this class, this one passes the token's access token and
            // uses the base URL from the singleton's configuration.
            var response = await apiService.Post<PersonAccountCodeValidateViewModel>(configuration.UrlBase, "api/customer-ValidateCode", "", "Bearer", tokenresponse.AccessToken,personAccountCode);

            if (response.IsSuccess)
            {
                // success
                var result = response.Result as Models.Result.Resultviewmodel;
                // Here the alert is shown before the loading popup is removed, so the popup stays
                // under the alert until the user dismisses it.
                await Application.Current.MainPage.DisplayAlert("Información", "Estimado cliente, "+ result.Message, "Aceptar");

                await PopupNavigation.Instance.PopAsync(true);
                // The singleton from the start of the method is reused to rebuild the card list.
                mainview.CreditCardList = new CreditCardListViewModel();
                App.Master.Detail = new NavigationPage(new Views.CreditCardListPage());
                return;
            }
            else
            {
                // A failed validation request removes the loading popup and shows the failure, and
                // the entered codes are kept.
                await PopupNavigation.Instance.PopAsync(true);
                await Application.Current.MainPage.DisplayAlert("Información", response.Message, "Aceptar");
            }

        }

        public System.Windows.Input.ICommand CancelCommad
        {
            get
            {
                return new RelayCommand(Cancelclose);
            }

        }

        /// <summary>
        /// Pops whatever popup is on top, which closes the validation popup when it is the one
        /// showing.
        /// </summary>
        private async void Cancelclose()
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Fetches the person's cards, drops those whose status name is "Cancelled", masks the
        /// digits, stores the list on the singleton and shows the card list page.
        /// </summary>
        private async void LoadPersonAccount()
        {
            var instancesingleton = MainViewModel.GetInstance();
            var tokenresponse = instancesingleton.Token;
            var configuration = instancesingleton.Configuration;
            var connection = await this.apiService.CheckConnection();
            //Connection
            if (!connection.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("error connection", connection.Message, "Aceptar");
                return;
            }
            //get request
            var response = await apiService.GetList<PersonAccountViewModel>(configuration.UrlBase, "api/customer-PersonAccounts",string.Format("?personId={0}", instancesingleton.Token.PersonId), tokenresponse.AccessToken);

            // The result is cast directly, so it must be a List of PersonAccountViewModel.
            var lista = (List<PersonAccountViewModel>)response.Result;

            lista = lista.Where(p => p.EnumName != "Cancelled").ToList();

            // Prefixes the stored digits in place; "1234" becomes "**** **** **** 1234".
            lista.ForEach(p =>
                p.LastDigits =  "**** **** **** " + p.LastDigits 
            );


            // The list is stored before the page is rebuilt so the new CreditCardListViewModel can
            // use it.
            instancesingleton.PersonAccountsList = lista;

            // relocate to main
            var mainview = MainViewModel.GetInstance();
            mainview.CreditCardList = new CreditCardListViewModel();
            App.Master.Detail = new NavigationPage(new Views.CreditCardListPage());
        }
        #endregion
        #region functions

        /// <summary>
        /// Sets which actions the screen offers from the status name: Created allows send code and
        /// cancel; PendingValidation allows code entry and cancel; Cancelled allows restart only;
        /// Validated allows cancel only. Any other name changes nothing, so the flags keep their
        /// false defaults.
        /// </summary>
        private void VisibleButton(PersonAccountViewModel personAccount)
        {
            if (personAccount.EnumName == "Created")
            {
                this.SendCodeValidate = true;
                this.Cancel = true;
                this.Created = false;
                // Assigns the backing field of Restarts rather than going through the property.
                this.restarts = false;
            }
            else if (personAccount.EnumName == "PendingValidation")
            {
                this.SendCodeValidate = false;
                this.Cancel = true;
                this.Created = true;
                this.restarts = false;
            }
            else if (personAccount.EnumName == "Cancelled")
            {
                restarts = true;
                this.SendCodeValidate = false;
                this.Created = false;
                this.Cancel = false;
            }
            else if (personAccount.EnumName == "Validated")
            {
                this.restarts = false;
                this.Cancel = true;
                this.SendCodeValidate = false;
                this.Created = false;
            }

        }
        #endregion

        #region constructor
        /// <summary>
        /// The card record is stored and the flags are set before the pickers and the editable
        /// properties are filled.
        /// </summary>
        public CreditCardUpdateViewModel(PersonAccountViewModel personAccount)
        {
            
            this.apiService = new ApiService();
            configurationApp = new ConfigurationApp();
            this.validator = new FluentValidationPersonAccountUpdate();
            this._personAccount = personAccount;
            this.VisibleButton(personAccount);

            this.Months = new ObservableCollection<string>();
            this.Years = new ObservableCollection<string>();

            
            // Adds "01" to "12"; the "00" format pads single digits so they match ExpMonthSelect.
            for (int i = 1; i <= 12; i++)
            {
                this.Months.Add(string.Format("{0:00}", i));
            }

            // Adds the years 2018 through 2999, 982 entries in all.
            for (int i = 2018; i < 3000; i++)
            {
                this.Years.Add(i.ToString());
            }
            // The editable properties are copied from the record, so edits don't change
            // _personAccount until a save and a reload.
            PersonAccountId = personAccount.PersonAccountId;
            NickName = personAccount.NickName;
            // Formatting with "00" turns month 7 into "07", and "0000" gives a four-digit year, so
            // the selected values match picker entries.
            ExpMonthSelect = personAccount.ExpMonth.ToString("00");
            ExpYearSelect = personAccount.ExpYear.ToString("0000");
        }
        #endregion

        /// <summary>
        /// Zero counts as not entered for the check in SumitValidation.
        /// </summary>
        public int CodeValidate
        {
            get { return this.codeValidate; }
            set { this.SetValue(ref this.codeValidate, value); }
        }
        public int CodeAutho
        {
            get { return this.codeAutho; }
            set { this.SetValue(ref this.codeAutho, value); }
        }

        /// <summary>
        /// True only for the PendingValidation status.
        /// </summary>
        public bool Created
        {
            get { return this.created; }
            set { this.SetValue(ref this.created, value); }
        }

        /// <summary>
        /// True only for the Created status.
        /// </summary>
        public bool SendCodeValidate
        {
            get { return this.sendCodeValidate; }
            set { this.SetValue(ref this.sendCodeValidate, value); }
        }

        /// <summary>
        /// True only for the Cancelled status.
        /// </summary>
        public bool Restarts
        {
            get { return this.restarts; }
            set { this.SetValue(ref this.restarts, value); }
        }

        /// <summary>
        /// True for Created, PendingValidation and Validated, false for Cancelled.
        /// </summary>
        public bool Cancel
        {
            get { return this.cancel; }
            set { this.SetValue(ref this.cancel, value); }
        }
        /// <summary>
        /// Backing fields for the two codes entered in the validation popup; both start at zero.
        /// </summary>
        int codeValidate;
        int codeAutho;
    }
}
