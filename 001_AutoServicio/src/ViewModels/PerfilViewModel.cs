/*
 * Backs the customer profile screen: it copies the logged-in user's details from the MainViewModel
 * singleton into bindable properties and runs the popup flows for changing password, billing email
 * and phone. Each submit method follows the same path: build a request from the shared Token and
 * Configuration, validate locally, check connectivity, show a LoadingPopup, post to the API, then
 * show either a success message or the server's errors joined together. The local Settings store
 * keeps the last known phone and billing email; LoadPerfilInfo syncs it from the session, the
 * submit methods update it after success, and Cancel restores the form from it. SubmitPhone calls
 * AddPhone first and posts the phone addition only once that account update succeeds.
 */
using AutoServicio.Helpers;
using AutoServicio.Models;
using AutoServicio.Models.Account;
using AutoServicio.Models.Result;
using AutoServicio.Models.Validation;
using AutoServicio.Services;
using AutoServicio.Views;
using FluentValidation;
using GalaSoft.MvvmLight.Command;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AutoServicio.ViewModels
{
    public class PerfilViewModel : BaseViewModel
    {

        #region Attibutes

        /// <summary>
        /// One ApiService instance serves every command; each request passes the base URL and
        /// bearer token explicitly.
        /// </summary>
        private ApiService apiService;
        private readonly IValidator validator;
        int customerId;
        string fullName;
        string personType;
        /// <summary>
        /// DateOfBirth and Email are filled once by LoadPerfilInfo from the session user and are
        /// not sent by any submit method here.
        /// </summary>
        public DateTime dateOfBirth;
        public string email;
        string currentPassword;
        string confirmPassword;
        string newPassword;
        string phone;
        string emailinvoice;
        ObservableCollection<PhoneType> phoneTypes;
        PhoneType phoneSelect;
        #endregion

        #region Properties
        /// <summary>
        /// The phone type picked in the popup; SubmitPhone refuses to continue while this is null
        /// and sends its EnumName as the phone type.
        /// </summary>
        public PhoneType PhoneSelect
        {
            get { return this.phoneSelect; }
            set { SetValue(ref this.phoneSelect, value); }
        }

        /// <summary>
        /// Fixed list built in the constructor; Description is the text shown to the user and
        /// EnumName is the value sent to the server.
        /// </summary>
        public ObservableCollection<PhoneType> PhoneTypes
        {
            get { return this.phoneTypes; }
            set { SetValue(ref this.phoneTypes, value); }
        }

        /// <summary>
        /// Billing account email shown and edited in the email popup, separate from Email, which
        /// comes from the user record.
        /// </summary>
        public string EmailInvoice
        {
            get { return this.emailinvoice; }
            set { SetValue(ref this.emailinvoice, value); }
        }
        /// <summary>
        /// Holds the number as displayed, e.g. "(809) 555-1234"; SubmitPhone and AddPhone strip the
        /// punctuation back to digits before sending.
        /// </summary>
        public string Phone
        {
            get { return this.phone; }
            set { SetValue(ref this.phone, value); }
        }
        public string CurrentPassword
        {
            get { return this.currentPassword; }
            set { SetValue(ref this.currentPassword, value); }
        }
        public string ConfirmPassword
        {
            get { return this.confirmPassword; }
            set { SetValue(ref this.confirmPassword, value); }
        }
        public string NewPassword
        {
            get { return this.newPassword; }
            set { SetValue(ref this.newPassword, value); }
        }
        public int CustomerId
        {
            get { return customerId; }
            set { this.SetValue(ref this.customerId, value); }
        }
        public string FullName
        {
            get { return fullName; }
            set { this.SetValue(ref this.fullName, value); }
        }
        public string PersonType
        {
            get { return personType; }
            set { this.SetValue(ref this.personType, value); }
        }
        public DateTime DateOfBirth
        {
            get { return dateOfBirth; }
            set { this.SetValue(ref this.dateOfBirth, value); }
        }
        public string Email
        {
            get { return email; }
            set { this.SetValue(ref this.email, value); }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// LoadPerfilInfo runs at the end and dereferences MainViewModel's User and Token, so both
        /// must already be set when this view model is created.
        /// </summary>
        public PerfilViewModel()
        {
            apiService = new ApiService();
            this.validator = new FluentValidationChangeEmailPhone();

            PhoneTypes = new ObservableCollection<PhoneType>()
            {
                new PhoneType() { Description = "Oficina", EnumName = "Office" },
                new PhoneType() { Description = "Casa", EnumName = "Home" },
                new PhoneType() { Description = "Celular", EnumName = " Mobile" }
            };

         
            LoadPerfilInfo();
        }

        #endregion


        #region Commands

        /// <summary>
        /// Each read of a command property returns a new RelayCommand bound to the same handler.
        /// </summary>
        public ICommand ChangePasswordCommand
        {
            get { return new RelayCommand(ChangePassword); }
        }

        async void ChangePassword()
        {
            await PopupNavigation.Instance.PushAsync(new ChangePasswordPopup(), true);
        }

        public ICommand CancelCommad
        {
            get { return new RelayCommand(Cancel); }
        }

        /// <summary>
        /// Undoes an abandoned edit: ChangePhone clears Phone before opening its popup, so an empty
        /// Phone is refilled from the stored number, and EmailInvoice is always reset to the stored
        /// billing email before every popup is closed.
        /// </summary>
        async void Cancel()
        {
            // Settings.Phone holds bare digits, so a phone restored here shows without the "(809)
            // 555-1234" formatting that LoadPerfilInfo applies.
            if (string.IsNullOrEmpty(Phone))
            {
                this.Phone = Settings.Phone;
            }

            this.EmailInvoice = Settings.Email;
            await PopupNavigation.PopAllAsync(true);
        }

        public ICommand SumitForgotPasswordCommand
        {
            get { return new RelayCommand(SumitForgotPassword); }
        }

        /// <summary>
        /// Password change flow: validates the three fields locally, and only when they pass checks
        /// connectivity, shows the loading popup and posts to the change-password endpoint.
        /// </summary>
        async void SumitForgotPassword()
        {
            var instance = MainViewModel.GetInstance();
            var Token = instance.Token;
            var configuration = instance.Configuration;

            // The user id comes from the session token, so the request always targets the
            // logged-in account.
            var changepassword = new ChangePasswordViewModel
            {
                Id = Token.UserId,
                OldPassword = this.CurrentPassword,
                NewPassword = this.NewPassword,
                ConfirmPassword = this.ConfirmPassword
            };

            var validation = new FluentValidationChangePassword().Validate(changepassword);
            if (validation.IsValid)
            {
                var connection = await apiService.CheckConnection();
                if (!connection.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("Error conexión", connection.Message, "aceptar");
                    return;
                }

                await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);

                var response = await apiService.Post(configuration.UrlBase, "api/account/change-password", "", "bearer", Token.AccessToken, changepassword);
                var viewmodel = (ResultViewmodel<string>)response.Result;
                // On success Data must be non-null because it is lowercased and appended to the
                // greeting; all popups are then closed and the customer view model and detail page
                // are replaced with fresh instances.
                if (response.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("Información", "Estimado cliente, " + viewmodel.Data.ToLower(), "Aceptar");
                    await PopupNavigation.PopAllAsync(true);
                    instance.Customer = new CustomerViewModel();
                    App.Master.Detail = new NavigationPage(new CustomerPage());
                }
                else
                {
                    if (!response.IsSuccess)
                    {
                        // Each server error is appended with a trailing newline; when the list is
                        // empty the general response message is shown instead, and in both cases
                        // only the top popup, the loading popup pushed above, is popped.
                        var builder = new StringBuilder();
                        foreach (var result in response.Errors)
                        {
                            builder.Append(result + "\n");
                        }
                        if (builder.Length == 0)
                        {
                            await Application.Current.MainPage.DisplayAlert("Información", response.Message, "Aceptar");
                            await PopupNavigation.Instance.PopAsync(true);
                            return;
                        }
                        await Application.Current.MainPage.DisplayAlert("Información", builder.ToString(), "Aceptar");
                        await PopupNavigation.Instance.PopAsync(true);
                        return;
                    }
                    await PopupNavigation.Instance.PopAsync(true);
                }
            }
            else
            {
                // Local validation failures are listed one per line and no request is made; no
                // popup was pushed yet, so nothing is popped.
                var builder = new StringBuilder();
                foreach (var result in validation.Errors)
                {
                    builder.Append(result.ErrorMessage + "\n");

                }
                await Application.Current.MainPage.DisplayAlert("Información", builder.ToString(),"Aceptar");

            }


        }

        public ICommand ChangePhoneCommand
        {
            get { return new RelayCommand(ChangePhone); }
        }

         /// <summary>
         /// Clears the field so the popup opens with an empty entry; Cancel puts the stored number
         /// back if the user leaves it empty. The push is not awaited.
         /// </summary>
         void ChangePhone()
        {
            Phone = string.Empty;
             PopupNavigation.Instance.PushAsync(new ChangePhoneProfilePopup(), true);
        }
        
        public ICommand ChangeEmailInvoiceCommand
        {
            get { return new RelayCommand(ChangeEmailInvoice); }
        }

        void ChangeEmailInvoice()
        {
            PopupNavigation.Instance.PushAsync(new ChangeEmailInvoicePopup(), true);
        }

        public ICommand SubmitEmailCommand
        {
            get { return new RelayCommand(SubmitEmail); }
        }

        /// <summary>
        /// Sends the new billing email for the currently selected billing account, validating it
        /// first with a freshly built validator.
        /// </summary>
        async void SubmitEmail()
        {
            var instance = MainViewModel.GetInstance();
            var Token = instance.Token;
            var configuration = instance.Configuration;

            // With no billing account selected, 0 is sent as the account id.
            var billingAccountId = instance.MenuTop.BillingAccountSelect != null ? instance.MenuTop.BillingAccountSelect.BillingAccountId : 0;

            var email = new ChangeEmailPhone()
            {
                PersonId = Token.PersonId,
                EmailDesc = this.EmailInvoice,
                BillingAccountId = billingAccountId,
                UserId = Token.UserId,
                Username = Token.UserName,
            };

            // A new validator is built for this call, and ValidateEmail is invoked on it before
            // Validate, so whatever rules that call sets up apply to this check only.
            var emailValidator = new FluentValidationChangeEmailPhone();
            emailValidator.ValidateEmail();
            var validation = emailValidator.Validate(email);

            if (!validation.IsValid)
            {
                var builder = new StringBuilder();
                foreach (var result in validation.Errors)
                {
                    builder.Append(result.ErrorMessage + "\n");

                }

                await Application.Current.MainPage.DisplayAlert("Información", builder.ToString(), "Aceptar");
                return;
            }

            var connection = await apiService.CheckConnection();
            if (!connection.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Error conexión", connection.Message, "Aceptar");
                return;
            }
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
            var response = await apiService.Post(configuration.UrlBase, "api/billingaccount-SendEmailChangeProcess", "", "bearer", Token.AccessToken, email);
            var viewModel = (Resultviewmodel)response.Result;
            if (response.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Información", "Correo electrónico agregado satisfactoriamente.", "Aceptar");
                await PopupNavigation.PopAllAsync(true);

                // Settings and the selected billing account are updated only when the email
                // actually changed, keeping them in step with what LoadPerfilInfo reads on the
                // next load.
                if (Settings.Email != email.EmailDesc)
                {
                    Settings.Email = email.EmailDesc;
                    if (instance.MenuTop.BillingAccountSelect != null)
                    {
                        instance.MenuTop.BillingAccountSelect.PersonEmailDesc = email.EmailDesc;
                    }
                }

            }
            else
            {
                if (!response.IsSuccess)
                {
                    // Same error handling as the password flow: server errors one per line, or the
                    // general message when the list is empty, then the loading popup is popped.
                    var errors = new StringBuilder();
                    foreach (var err in response.Errors)
                    {
                        errors.Append(err + "\n");

                    }
                    if (errors.Length == 0)
                    {
                        await Application.Current.MainPage.DisplayAlert("Información", response.Message, "Aceptar");
                        await PopupNavigation.Instance.PopAsync(true);

                        return;
                    }
                    await Application.Current.MainPage.DisplayAlert("Información", errors.ToString(), "Aceptar");


                    await PopupNavigation.Instance.PopAsync(true);
                }


            }

        }

        public ICommand SubmitPhoneCommand
        {
            get { return new RelayCommand(SubmitPhone); }
        }

        /// <summary>
        /// Phone change flow in two server calls: AddPhone updates the account's phone first, and
        /// only when it returns true does this method post the number as a person phone for the
        /// selected billing account.
        /// </summary>
        async void SubmitPhone()
        {

            var instance = MainViewModel.GetInstance();
            var Token = instance.Token;
            var configuration = instance.Configuration;

            // Strips "(", ")", "-" and spaces so the text formatted by LoadPerfilInfo comes back to
            // bare digits; "(809) 555-1234" becomes "8095551234". Phone must be non-null here,
            // because this line runs before the empty check below.
            var phone = Phone.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "").Trim();


            // Checks run in this order: phone type chosen, field not empty, then exactly ten
            // digits after stripping, so "(809) 555-123" with nine digits is rejected.
            if (PhoneSelect == null)
            {
                await Application.Current.MainPage.DisplayAlert("Información", "Por favor seleccionar el tipo de teléfono.", "Aceptar");
                return;
            }
            if (string.IsNullOrEmpty(Phone))
            {
                await Application.Current.MainPage.DisplayAlert("Información", "Por favor introducir su número de teléfono.", "Aceptar");
                return;
            }
            if (phone.Length != 10)
            {
                await Application.Current.MainPage.DisplayAlert("Información", "El número teléfonico insertado es inválido.", "Aceptar");
                return;
            }

            var billingAccountId = instance.MenuTop.BillingAccountSelect != null ? instance.MenuTop.BillingAccountSelect.BillingAccountId : 0;
            var personId = Token.PersonId;
            var phoneTypeToAdd = PhoneSelect.EnumName;

            var phoneparameter = new ChangeEmailPhone
            {
                PersonId = personId,
                PhoneNumber = phone,
                BillingAccountId = billingAccountId,
                UserId = Token.UserId,
                Username = Token.UserName,
                EnumPhoneType = phoneTypeToAdd
            };

            // AddPhone shows its own alerts on failure and returns false, so this method simply
            // stops; the loading popup is pushed only after AddPhone succeeds.
            if (await AddPhone())
            {
                var connection = await apiService.CheckConnection();
                if (!connection.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("Error conexión", connection.Message, "aceptar");
                    return;
                }

                await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
                var response = await apiService.Post(configuration.UrlBase, "api/customer-PersonPhoneAdd", "", "bearer", Token.AccessToken, phoneparameter);
                var viewModel = (Resultviewmodel)response.Result;

                if (response.IsSuccess)
                {
                    // Stores the stripped digits, not the formatted text, so the next
                    // LoadPerfilInfo can format them again.
                    Settings.Phone = phoneparameter.PhoneNumber;


                    // A null server message is shown as an empty alert body rather than throwing.
                    await Application.Current.MainPage.DisplayAlert("Información", viewModel.Message ?? "", "Aceptar");
                    await PopupNavigation.PopAllAsync(true);



                }
                else
                {
                    if (!response.IsSuccess)
                    {
                        var builder = new StringBuilder();
                        foreach (var result in response.Errors)
                        {
                            builder.Append(result + "\n");
                        }
                        if (builder.Length == 0)
                        {
                            await Application.Current.MainPage.DisplayAlert("Información", response.Message, "Aceptar");
                            await PopupNavigation.Instance.PopAsync(true);


                            return;
                        }
                        await Application.Current.MainPage.DisplayAlert("Información", builder.ToString(), "Aceptar");


                        await PopupNavigation.Instance.PopAsync(true);
                    }


                }
            }
        }

        /// <summary>
        /// Fills the profile fields from the session user and brings Settings in line with the
        /// session before anything is shown.
        /// </summary>
        void LoadPerfilInfo()
        {
            var instance = MainViewModel.GetInstance();

            // CustomerId arrives as a string and is parsed here; a non-numeric value throws a
            // FormatException from the constructor.
            this.CustomerId = int.Parse(instance.User.CustomerId);
            this.FullName = instance.User.FullName;
            this.PersonType = instance.User.PersonType;
            this.DateOfBirth = instance.User.DateOfBirth;
            this.Email = instance.User.Email;



            // The token's phone always wins over a stored value that differs from it.
            if (Settings.Phone != instance.Token.Phone)
            {
                Settings.Phone = instance.Token.Phone;
            }

            // Null when there is no MenuTop or no selected billing account; that null is then
            // written to Settings.Email.
            string emailInvoice = instance.MenuTop?.BillingAccountSelect?.PersonEmailDesc;


            if (Settings.Email != emailInvoice)
            {
                Settings.Email = emailInvoice;
            }


            // Groups ten digits as "($1) $2-$3": "8095551234" becomes "(809) 555-1234"; a value
            // with fewer than ten consecutive digits does not match and is shown unchanged.
            this.Phone = string.IsNullOrEmpty(Settings.Phone) ? "" : Regex.Replace(Settings.Phone, "(\\d{3})(\\d{3})(\\d{4})", "($1) $2-$3");
            EmailInvoice = Settings.Email;

        }

        /// <summary>
        /// Updates the account's phone through the change-phone endpoint and reports the outcome as
        /// a bool: true only on a successful response, false after alerting on a connection or
        /// server failure. It neither pushes nor pops a popup.
        /// </summary>
        async Task<bool> AddPhone()
        {
            bool sucess = false;

            var instance = MainViewModel.GetInstance();
            var Token = instance.Token;
            var configuration = instance.Configuration;

            var phone = Phone.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "").Trim();

            // This request carries only the number and the user's id and name; the phone type and
            // billing account are sent by SubmitPhone's second call.
            var phoneparameter = new ChangeEmailPhone
            {
                PhoneNumber = phone,
                UserId = Token.UserId,
                Username = Token.UserName
            };

            var connection = await apiService.CheckConnection();
            if (!connection.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Error conexión", connection.Message, "aceptar");
                return sucess;
            }

            var response = await apiService.Post(configuration.UrlBase, "api/account/change-phone", "", "bearer", Token.AccessToken, phoneparameter);
            var viewmodel = (Resultviewmodel)response.Result;
            if (response.IsSuccess)
            {
                return response.IsSuccess;
            }

            if (!response.IsSuccess)
            {
                // Server errors are shown one per line, or the general response message when the
                // list is empty, before returning false.
                var builder = new StringBuilder();
                foreach (var result in response.Errors)
                {
                    builder.Append(result + "\n");
                }
                if (builder.Length == 0)
                {
                    await Application.Current.MainPage.DisplayAlert("Información", response.Message, "Aceptar");



                    return sucess;
                }
                await Application.Current.MainPage.DisplayAlert("Información", builder.ToString(), "Aceptar");


                return sucess;
            }

            return sucess;

        }


        #endregion

    }
    /// <summary>
    /// Picker item for the phone type list: Description is displayed, EnumName is sent to the
    /// server as the phone type.
    /// </summary>
    public class PhoneType
    {
        public string Description { get; set; }
        public string EnumName { get; set; }
    }
}
