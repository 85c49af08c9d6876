/*
 * Runs the sign-in screen and the account popups opened from it. Login checks the entered fields
 * and the connection, then asks the API for an access token or reuses one saved in Settings. It
 * copies the token's decoded claims onto the shared MainViewModel and swaps the app's main page
 * for either the existing-customer shell or the new-customer shell. IsEnableButton goes false when
 * Login starts and back to true before its alerts. The forgot-password and resend-confirmation
 * commands validate Email with one shared validator, post it to the API, show the reply and close
 * the top popup.
 */
using AutoServicio.Helpers;
using AutoServicio.Models;
using AutoServicio.Models.Validation;
using AutoServicio.Services;
using AutoServicio.Views;
using FluentValidation;
using GalaSoft.MvvmLight.Command;
using JWT;
using JWT.Algorithms;
using JWT.Exceptions;
using JWT.Serializers;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AutoServicio.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        #region Attributes

        /// <summary>
        /// Created in the constructor and used for the connectivity checks, the token request, the
        /// billing-account list and both account posts.
        /// </summary>
        ApiService apiService;

        string email;

        string password;

        bool isRunning;

        bool isRemembered;

        bool isEnableButton;

        /// <summary>
        /// Holds the rules for ForgotPasswordViewModel. Both SumitReesendEmail and
        /// SumitforgotpasswordSend use it, so changing it affects both flows.
        /// </summary>
        readonly IValidator<ForgotPasswordViewModel> validator;
        #endregion
        #region Properties

        /// <summary>
        /// Login sets this false on entry and true again before it shows an alert or finishes, so a
        /// binding can keep the button off while a login is in progress.
        /// </summary>
        public bool IsEnableButton
        {
            get { return isEnableButton; }
            set { SetValue(ref isEnableButton, value); }
        }

        public string Email
        {
            get { return email; }
            set { SetValue(ref email, value); }
        }

        public string Password
        {
            get { return password; }
            set { SetValue(ref password, value); }
        }

        public bool IsRemembered
        {
            get { return isRemembered; }
            set { SetValue(ref isRemembered, value); }
        }

        public bool IsRunning
        {
            get { return isRunning; }
            set { SetValue(ref isRunning, value); }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each read builds a new RelayCommand. The retry inside Login's decode step also goes
        /// through this getter.
        /// </summary>
        public ICommand LoginCommand
        {
            get { return new RelayCommand(Login); }
        }


        #region Iniciar Sesion
        /// <summary>
        /// Being async void, the RelayCommand cannot await this method, and an exception thrown
        /// after an await is raised on the UI context instead of being returned. The order of steps
        /// matters: validate, show the loading popup, check the connection, get the token, decode
        /// claims, check email confirmation, save settings, then navigate.
        /// </summary>
        private async void Login() 
        {

            IsEnableButton = false;
            MainViewModel maininstance = MainViewModel.GetInstance();
            #region Validations
            // The field checks run before the loading popup is pushed, so these early returns have
            // no popup to close.
            if (String.IsNullOrEmpty(Email))
            {
                IsEnableButton = true;
                await Application.Current.MainPage.DisplayAlert("Información", "Debe de entrar su correo electrónico.", "Aceptar");
                return;
            }
            #region VALIDO EMAIL
            // The format check only runs once the empty case has been ruled out above.
            if (!RegexUtilities.IsValidEmail(this.Email))
            {
                IsEnableButton = true;
                await Application.Current.MainPage.DisplayAlert("Información", "Correo electrónico no es válido, favor de verificar.", "Aceptar");
                return;
            }
            #endregion

            if (String.IsNullOrEmpty(Password))
            {
                IsEnableButton = true;
                await Application.Current.MainPage.DisplayAlert("Información", "Debe de entrar la contraseña.", "Aceptar");
                return;
            }
            #endregion

            // After this push, the exits that show an alert first pop the loading popup with
            // PopAsync or PopAllAsync, so the alert is not hidden behind it.
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);

            #region Conection
            Response connection = await apiService.CheckConnection();
            if (!connection.IsSuccess)
            {
                await PopupNavigation.Instance.PopAsync(true);
                IsRemembered = true;
                IsEnableButton = true;
                await Application.Current.MainPage.DisplayAlert("Error de conexión ", connection.Message, "Aceptar");
                return;
            }
            #endregion
            #region GetTOKEN
            TokenResponse token;

            // A token saved in Settings is reused without calling GetToken. Its claims are still
            // decoded below exactly as for a new token.
            if (string.IsNullOrEmpty(Settings.Token))
            {
                token = await apiService.GetToken(maininstance.Configuration.UrlBase,
                Email,
                Password);
            }
            else
            {
                token = new TokenResponse { AccessToken= Settings.Token };
            }

            // A null result from GetToken is reported to the user as a wrong username or password.
            if (token == null)
            {
                await PopupNavigation.Instance.PopAsync(true);
                IsEnableButton = true;
                await Application.Current.MainPage.DisplayAlert(
                    "Información",
                    "El nombre de usuario y/o contraseña es incorrecta.",
                    "Aceptar");
                return;
            }
            // An empty AccessToken unticks remember and clears only Password, so Email stays
            // filled for another try.
            if (string.IsNullOrEmpty(token.AccessToken))
            {
                await PopupNavigation.Instance.PopAsync(true);
                IsRemembered = false;
                IsEnableButton = true;
                await Application.Current.MainPage.DisplayAlert(
                    "Error connexión",
                    connection.Message,
                    "Aceptar");
                Password = string.Empty;
                return;
            }
            #endregion
            #region Decode JWT
            // The token is stored first, and the claims below are written onto this same object.
            // As a result, token and maininstance.Token carry the same claim values afterwards.
            maininstance.Token = token;
            string payload;
            try
            {
                 // The app only reads the claims; the portal checks the signature on every call,
                 // so its signing key is not kept here.
                 payload = JsonWebToken.Decode(token.AccessToken, string.Empty, false);
            }
            catch (SignatureVerificationException)
            {
                // The saved token is cleared before the rerun so the next pass through Login takes
                // the GetToken branch with the entered Email and Password, instead of reusing the
                // same token.
                Settings.Token = string.Empty;
                LoginCommand.Execute(null);
                return;
            }

            // The payload is JSON, read into a second TokenResponse. Only the claim fields are
            // copied across, so AccessToken keeps the value obtained above.
            var tokenAccess = JsonConvert.DeserializeObject<TokenResponse>(payload);
            maininstance.Token.CustomerId = tokenAccess.CustomerId;
            maininstance.Token.PersonId = tokenAccess.PersonId;
            maininstance.Token.UserId = tokenAccess.UserId;
            maininstance.Token.UserName = tokenAccess.UserName;
            maininstance.Token.EmailConfirmed = tokenAccess.EmailConfirmed;
            maininstance.Token.CustomerName = tokenAccess.CustomerName;
            maininstance.Token.Phone = tokenAccess.Phone;
            maininstance.Token.ExpireSecond = tokenAccess.ExpireSecond;
            // ExpireSecond is treated as seconds since the Unix epoch. For example, 86400 gives
            // 864,000,000,000 ticks, which is one day past the epoch, and the result is converted
            // to the device's local time.
            long ticks = TimeSpan.FromSeconds(maininstance.Token.ExpireSecond).Ticks;
            maininstance.Token.Expires = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddTicks(ticks).ToLocalTime();
            #endregion
            #region ConfirmedEmail
            // An unconfirmed account stops here. The user may open the resend popup, and both
            // fields are cleared whether or not they do.
            if (!maininstance.Token.EmailConfirmed)
            {
                await PopupNavigation.Instance.PopAsync(true);
                IsRemembered = false;
                IsEnableButton = true;
                if (await Application.Current.MainPage.DisplayAlert("Información", "La cuenta no ha sido confirmada, favor de verificar su correo y confirmar la cuenta, ¿desea reenviar el email de confirmación?", "Si", "No"))
                {
                    await PopupNavigation.Instance.PushAsync(new ReesendEmailConfirmetionPopup(), true);
                }
                Email = string.Empty;
                Password = string.Empty;
                return;
            }

            #endregion
            # region Configuracion Local
            // Because token and maininstance.Token are the same object, token.Phone is the decoded
            // claim. When remember is off, clearing Settings.Token makes the next login ask the
            // API for a fresh token.
            if (IsRemembered)
            {
                Settings.Username = Email;
                Settings.Password = Password;
                Settings.IsRemembered = IsRemembered.ToString();
                 Settings.Phone = token.Phone;
            }
            else
            {
                Settings.Username = string.Empty;
                Settings.Password = string.Empty;
                Settings.IsRemembered = string.Empty;
                Settings.Token = string.Empty;
            }
            #endregion
            // Both ids must be positive for the existing-customer shell. A CustomerId or PersonId
            // of 0 sends the user to the new-customer shell instead.
            if (maininstance.Token.CustomerId > 0 && maininstance.Token.PersonId > 0)
            {
                maininstance.CustomerData = new CustomerData();
                // Up to three attempts are made, and each one replaces MenuTop. A null from
                // LoadBillingAccount counts as an empty list. For example, if two attempts return
                // empty and the third returns 2 accounts, the loop stops with 2.
                for (int i = 0; i < 3; i++)
                {
                    maininstance.MenuTop = new MenuTopViewModel()
                    {
                         BillingAccount = new ObservableCollection<BillingAccountModel>(await LoadBillingAccount() ?? new List<BillingAccountModel>())
                    };
                    if (maininstance.MenuTop.BillingAccount.Count > 0)
                    {
                        break;
                    }
                }
                // An empty list after all three attempts ends the login with a connection error,
                // leaving the user on the login page.
                if(maininstance.MenuTop.BillingAccount.Count == 0)
                {
                    // PopAllAsync removes every open popup, including the loading popup pushed
                    // earlier.
                    await PopupNavigation.PopAllAsync(true);

                    IsEnableButton = true;
                    await Application.Current.MainPage.DisplayAlert("Error de conexión", "Error de conexión", "Acceptar");
                    return;
                }
                await PopupNavigation.PopAllAsync(true);
                // The billing accounts are copied into a separate List before the shell page is
                // created.
                maininstance.BillingAccountsWithBill = maininstance.MenuTop.BillingAccount.ToList();
                maininstance.Customer = new CustomerViewModel();
                Application.Current.MainPage = new MasterPage();
            }
            else
            {
                await PopupNavigation.PopAllAsync(true);
                maininstance.NewProductList = new NewProductViewModel();
                Application.Current.MainPage = new MasterPageNewCustomer();
            }
            // Clearing the fields here leaves untouched any copies already saved to Settings while
            // remember was ticked.
            Password = string.Empty;
            Email = string.Empty;
            IsEnableButton = true;

        }
        #endregion

        #region Registro
        public ICommand RegistrationCommand
        {
            get { return new RelayCommand(Registration); }
        }

        /// <summary>
        /// The registration view model is placed on the shared MainViewModel before the page is
        /// built, and the page is wrapped in its own NavigationPage.
        /// </summary>
        private async void Registration()

        {
            MainViewModel.GetInstance().Registration = new RegistrationViewModel();
            await Application.Current.MainPage.Navigation.PushAsync(new NavigationPage(new RegistrationPage()));
        }
        #endregion

        #region Olvido Correo
        public ICommand ForgotPasswordCommand
        {
            get { return new RelayCommand(ForgotPassword); }
        }

        private void ForgotPassword()
        {
            // The push is not awaited, so the command returns as soon as the popup starts to open.
            PopupNavigation.Instance.PushAsync(new ForgotPasswordPopupView(), true);
        }
        #endregion

        #region enviar_password_olvidada

        public ICommand SumitForgotPasswordCommand
        {
            get { return new RelayCommand(SumitForgotPassword); }
        }
        private void SumitForgotPassword()
        {

            SumitforgotpasswordSend();
        }
        #endregion
        #region Enviar email confirmation
        public ICommand SumitReesendEmailCommand
        {
            get { return new RelayCommand(SumitReesendEmail); }
        }
        /// <summary>
        /// The posted model holds the current Email and is sent to the resend endpoint. Every
        /// branch inside the valid block returns, so the code after it runs only when validation
        /// fails.
        /// </summary>
        private async void SumitReesendEmail()
        {

            MainViewModel maininstance = MainViewModel.GetInstance();
            var configuracion = maininstance.Configuration;

            var model = new ForgotPasswordViewModel()
            {
                Email = Email
            };
            var result = validator.Validate(model);

            if (result.IsValid)
            {

                var responseEmailReconfirmation = await apiService.Post<ForgotPasswordViewModel>(configuracion.UrlBase, "api/account/resend-password", "", "", string.Empty, model);
                // The result is cast explicitly, so any Result that is not a
                // ResultViewmodel<string> throws here, before IsSuccess is checked.
                var data = (ResultViewmodel<string>)responseEmailReconfirmation.Result;

                // Both outcomes of data.Success show the server's data.Data text and close the
                // popup. They differ only in which branch is taken.
                if (responseEmailReconfirmation.IsSuccess)
                {
                    if (!data.Success)
                    {
                        await Application.Current.MainPage.DisplayAlert(
                                "Información",
                                 data.Data, "Aceptar");

                        await PopupNavigation.Instance.PopAsync(true);
                        return;
                    }
                    await Application.Current.MainPage.DisplayAlert(
                            "Información",
                             data.Data, "Aceptar");

                    await PopupNavigation.Instance.PopAsync(true);
                    return;

                }
                if (!responseEmailReconfirmation.IsSuccess)
                {
                    // The transport errors are joined with a newline after each one. For example,
                    // errors "A" and "B" become "A\nB\n".
                    StringBuilder errors = new StringBuilder();
                    foreach (var error in responseEmailReconfirmation.Errors)
                        errors.Append(error + "\n");
                    await Application.Current.MainPage.DisplayAlert(
                           "Información",
                            errors.ToString(),
                            "Acceptar");

                    await PopupNavigation.Instance.PopAsync(true);
                    return;
                }

            }

            // The validation messages are joined the same way, one per line, before being shown.
            StringBuilder error1 = new StringBuilder();
            foreach (var error in result.Errors)
                error1.Append(error.ErrorMessage + "\n");

            await Application.Current.MainPage.DisplayAlert("Información", error1.ToString(), "Aceptar");
            await PopupNavigation.Instance.PopAsync(true);


        }
        #endregion
        #region Cancelar
        public ICommand CancelCommad
        {
            get { return new RelayCommand(Cancel); }
        }

        /// <summary>
        /// This closes only the topmost popup.
        /// </summary>
        private async void Cancel()
        {
            await PopupNavigation.Instance.PopAsync(true);
        }
        #endregion

        #endregion

        #region Constructors
        /// <summary>
        /// The constructor refills the fields from Settings, so remembered credentials appear again
        /// whenever a new LoginViewModel is created, including after a logout.
        /// </summary>
        public LoginViewModel()
        {
            apiService = new ApiService();
            validator = new FluentValidationForgotPassword();
            IsEnableButton = true;
            Email = Settings.Username;
            Password = Settings.Password;
            // Only the exact text "True" (the value written by bool.ToString above) turns remember
            // on. The empty string written when remember is off gives false.
            IsRemembered = Settings.IsRemembered.Equals("True") ? true : false;

        }

        #endregion

        /// <summary>
        /// Returns null when there is no connection, after showing an alert. Otherwise it returns
        /// the API list, or an empty list when the result is not a list or any exception occurs.
        /// Login's retry loop treats both null and empty as a failed attempt.
        /// </summary>
        public async Task<List<BillingAccountModel>> LoadBillingAccount()
        {
            try
            {


                MainViewModel maininstance = MainViewModel.GetInstance();
                int customerid = maininstance.Token.CustomerId;
                int personid = maininstance.Token.PersonId;
                var conection = await apiService.CheckConnection();
                var token = MainViewModel.GetInstance().Token;
                if (!conection.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("Error de conexión", conection.Message, "acceptar");
                    return null;
                }
                // The customer and person ids come from the decoded token claims, and the stored
                // AccessToken is sent with the request.
                var Response = await apiService.GetList<BillingAccountModel>(
                   maininstance.Configuration.UrlBase,
                   "api/billingaccount-getlistbillingaccounts",
                   $"?customerid={customerid}&&personid={personid}",
                    token.AccessToken);

                var List = Response.Result as List<BillingAccountModel>;

                return List ?? new List<BillingAccountModel>();
            }
            catch(Exception ex)
            {
                return new List<BillingAccountModel>();

            }
        }

        /// <summary>
        /// Follows the same path as SumitReesendEmail but posts to the forgot-password endpoint,
        /// and the invalid case sits in an explicit else. The surrounding try catches every
        /// exception so none escapes this async void method.
        /// </summary>
        async void SumitforgotpasswordSend()
        {
#pragma warning disable CA1031 // No capturar tipos de excepción generales

            try
            {
                MainViewModel maininstance = MainViewModel.GetInstance();
                var configuracion = maininstance.Configuration;


                ForgotPasswordViewModel model = new ForgotPasswordViewModel() {Email = Email};

                 var result = validator.Validate(model);

                if (result.IsValid)
                {
                    // The Email placed in the model is the one currently bound to the login form.
                    var response = await apiService.Post<ForgotPasswordViewModel>(configuracion.UrlBase, "api/account/forgot-password", "", "", string.Empty, model);
                    var data = (ResultViewmodel<string>)response.Result;

                    if (response.IsSuccess)
                    {
                       
                        if (!data.Success)
                        {
                            await Application.Current.MainPage.DisplayAlert(
                                    "Información",
                                     data.Data, "Aceptar");

                            await PopupNavigation.Instance.PopAsync(true);
                            return;
                        }
                        await Application.Current.MainPage.DisplayAlert(
                            "Información",
                             data.Data, "Aceptar");

                        await PopupNavigation.Instance.PopAsync(true);
                        return;
                    }
                    if (!response.IsSuccess)
                    {
                        StringBuilder errors = new StringBuilder();
                        foreach (var error in response.Errors)
                            errors.Append(error+ "\n");
                        await Application.Current.MainPage.DisplayAlert(
                               "Información",
                                errors.ToString(),
                                "Acceptar");

                      
                        await PopupNavigation.Instance.PopAsync(true);
                        return;
                    }

                }
                else
                {
                    // The validator's messages are shown one per line before the popup is closed.
                    StringBuilder error = new StringBuilder();
                    foreach (var error2 in result.Errors)
                        error.Append(error2.ErrorMessage+ "\n");
                    await Application.Current.MainPage.DisplayAlert("Información", error.ToString(), "Aceptar");
                    await PopupNavigation.Instance.PopAsync(true);
                    return;
                }
            }
            catch (Exception ex)
            {

            }
#pragma warning restore CA1031 // No capturar tipos de excepción generales
        }
    }
}
