/*
 * Backs the sign-up form. Setting IsCustomer switches which inputs are enabled: names for
 * non-customers, or document type and number for existing customers. ConfirmConditions turns the
 * register button on or off. RegisterCommand builds a RegisterViewModel from the fields and runs
 * the local validator; only when it passes is the model posted, without an Authorization header,
 * through ApiService.Post. Errors are shown one per line. A success shows the server's message and
 * pushes LoginPage, and each outcome pops the loading popup and re-enables the button.
 */
using AutoServicio.Helpers;
using AutoServicio.Models;
using AutoServicio.Models.Validation;
using AutoServicio.Resources;
using AutoServicio.Services;
using AutoServicio.Views;
using FluentValidation;
using GalaSoft.MvvmLight.Command;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Xamarin.Forms;

namespace AutoServicio.ViewModels
{
   public class RegistrationViewModel : BaseViewModel
    {
        #region Attributes
        private ApiService apiService;
        /// <summary>
        /// Local rules, supplied by ValidationUser, that the model must pass before any request is
        /// sent.
        /// </summary>
        private readonly IValidator<RegisterViewModel> validator;
        /// <summary>
        /// Source of the UrlBase the register call is posted to.
        /// </summary>
        private ConfigurationApp configurationApp;
        private string firstname;
        private string lastname;
        private string email;
        private string documentNumber;
        private bool isdocumentNumber;
        private bool isdocumentType;
        private bool isfirstname;
        private bool islastname;
        private string confirmPassword;
        private string password;
        private string validateMessage;
        private string documentTypeSelect;
        private bool isRunning;
        private bool confirmConditions;
        private bool isEnableButton;
        private bool isCustomer;
        private string errorText;
        private string textchanged;
        #endregion

        #region Constructor

        /// <summary>
        /// The button starts disabled until ConfirmConditions is checked. Setting IsCustomer to
        /// false still runs its setter body, which applies the non-customer layout and clears
        /// DocumentNumber.
        /// </summary>
        public RegistrationViewModel() {
            this.apiService = new ApiService();
            this.configurationApp = new ConfigurationApp();
            this.validator = new ValidationUser();
            this.IsEnableButton = false;
            this.IsCustomer = false;

            
        }
        #endregion

        #region Properties
        public bool IsDocumentNumber
        {
            get
            {
                return isdocumentNumber;
            }
            set
            {
                SetValue(ref isdocumentNumber, value);
            }
        }

        public bool IsDocumentType
        {
            get
            {
                return isdocumentType;
            }
            set
            {
                SetValue(ref isdocumentType, value);
            }
        }

        public bool IsFirstName
        {
            get
            {
                return isfirstname;
            }
            set
            {
                SetValue(ref isfirstname, value);
                
            }
        }

        public string FirstName
        {
            get
            {
                return firstname;
            }
            set
            {
                SetValue(ref firstname, value);
                
            }
        }


        public bool IsLastName
        {
            get
            {
                return islastname;
            }
            set
            {
                SetValue(ref islastname, value);

            }
        }

        public string LastName
        {
            get
            {
                return lastname;
            }
            set
            {
                SetValue(ref lastname, value);

            }
        }

        /// <summary>
        /// Customers enter document type and number instead of names. Non-customers enter names,
        /// and their DocumentNumber is cleared so a stale number is not sent. The branch runs after
        /// SetValue on every set, even when the value is unchanged.
        /// </summary>
        public bool IsCustomer
        {
            get
            {
                return isCustomer;
            }
            set
            {
                SetValue(ref isCustomer, value);
                if(isCustomer)
                {
                    this.IsLastName = false;
                    this.IsFirstName = false;

                    this.IsDocumentType = true;
                    this.IsDocumentNumber = true;
                }
                else
                {
                    this.IsLastName = true;
                    this.IsFirstName = true;

                    this.IsDocumentType = false;
                    this.IsDocumentNumber = false;
                    this.DocumentNumber = string.Empty;

                }


               
            }
        }

        public string DocumentNumberChange
        {
            get
            {
                return textchanged;
            }
            set
            {
                SetValue(ref textchanged, value);


            }
        }


        public string ErrorText
        {
            get
            {
                return errorText;
            }
            set
            {
                SetValue(ref errorText, value);


            }
        }

        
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
        /// <summary>
        /// The register button mirrors this box: checking it enables the button, and unchecking it
        /// disables the button.
        /// </summary>
        public bool ConfirmConditions
        {
            get
            {
                return confirmConditions;
            }
            set
            {
                SetValue(ref confirmConditions, value);
                if (confirmConditions)
                {
                    this.IsEnableButton = true;
                }
                else
                {
                    this.IsEnableButton = false;
                }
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
        public string ValidateMessage
        {
            get
            {
                return validateMessage;
            }
            set
            {
                SetValue(ref validateMessage, value);
            }
        }
        public string Email
        {
            get
            { 
                return email;
            }
            set
            {
                SetValue(ref email, value);
            }
        }

        public string DocumentTypeSelect
        {
            get
            {
                return documentTypeSelect;
            }
            set
            {
                SetValue(ref documentTypeSelect, value);
            }
        }

        public string DocumentNumber
        {  get
            {
                return documentNumber;
            }
            set
            {
                SetValue(ref documentNumber, value);
            }
        }
        public string ConfirmPassword
        {
            get
            {
                return confirmPassword;
            }
            set
            {
                SetValue(ref confirmPassword, value);
            }
        }
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                SetValue(ref password, value);
            }
        }
        #endregion

        #region Command
        public ICommand RegisterCommand
        {
            get { return new RelayCommand(RegisterSave); }
        }

        /// <summary>
        /// Builds the request from the form, shows the loading popup and disables the button,
        /// validates locally, then posts. Each of the three outcomes (local errors, server failure,
        /// success) shows an alert, pops the popup and re-enables the button, even while
        /// ConfirmConditions is unchecked.
        /// </summary>
        async void RegisterSave()
        {
            // DocumentType is the text before the first '-'. A selection of "2-..." gives 2, and
            // no selection sends 0. A prefix that is not a number from 0 to 255 makes byte.Parse
            // throw.
            RegisterViewModel userRegister = new RegisterViewModel
            {
                Email = this.Email,
                DocumentType = this.DocumentTypeSelect != null ? byte.Parse(this.DocumentTypeSelect.Split('-')[0]) : byte.Parse("0"),
                Firstname = this.FirstName,
                Lastname = this.LastName,
                DocumentNumber = this.DocumentNumber,
                Password = this.Password,
                ConfirmPassword = this.ConfirmPassword,
                ConfirmConditions = this.ConfirmConditions,
                IsCustomer = this.IsCustomer,
                Origin = "Mobile"
            };
          
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
            this.IsEnableButton = false;
            
            // Nothing is posted unless the model passes every rule in ValidationUser.
            var validationResult = this.validator.Validate(userRegister); 

            if (validationResult.IsValid)
            {
                
                // The empty token type means no Authorization header is sent.
                // "api/account/register" is not one of Post's string endpoints, so on success
                // Result holds a Resultviewmodel.
                var response = await apiService.Post<RegisterViewModel>(configurationApp.UrlBase, "api/account/register", "", "", "",userRegister);
                var message = response.Result as Models.Result.Resultviewmodel;

                if (response.IsSuccess)
                {

                    // The server's message is shown first. Only then is the popup closed and
                    // LoginPage pushed onto the main navigation stack.
                    await Application.Current.MainPage.DisplayAlert("Información", message.Message, "Aceptar");
                    await PopupNavigation.Instance.PopAsync(true);
                    this.IsEnableButton = true;
                    await Application.Current.MainPage.Navigation.PushAsync(new LoginPage());

                }
                else if(!response.IsSuccess)
                {
                    var builder = new StringBuilder();
                    // Errors is filled from the server's error body by Post. When the request
                    // threw, or the body had no errors, the list is empty and response.Message is
                    // shown instead.
                    foreach (var error in response.Errors)
                    {
                        builder.Append(error + "\n");
                    }

                    if (builder.Length == 0)
                    {
                        await Application.Current.MainPage.DisplayAlert("Información", response.Message, "Aceptar");
                        this.IsEnableButton = true;
                        await PopupNavigation.Instance.PopAsync(true);
                        return;
                    }


                    await Application.Current.MainPage.DisplayAlert("Información", $"{builder}", "Aceptar");
                    await PopupNavigation.Instance.PopAsync(true);
                    this.IsEnableButton = true;
                                      

                }
            }
            else
            {
                var builder = new StringBuilder();
                // Each failed rule adds one line, so two failures show two lines in a single
                // alert.
                foreach (var error in validationResult.Errors)
                {
                    builder.Append(error.ErrorMessage + "\n");
                }
                await Application.Current.MainPage.DisplayAlert("Información", $"{builder}", "Aceptar");
                await PopupNavigation.Instance.PopAsync(true);
                this.IsEnableButton = true;



            }
        }

        public ICommand TerminosCondicionesCommand
        {
            get {
                return new RelayCommand(TerminosCondiciones);
            }
        }

        public ICommand CustomerWindCommand
        {
            get
            {
                return new RelayCommand(CustomerWind);
            }
        }

        /// <summary>
        /// Marks the user as a customer, which switches the form to the document fields, then
        /// closes the topmost popup.
        /// </summary>
        private async void CustomerWind()
        {
            this.IsCustomer = true;
            await PopupNavigation.Instance.PopAsync(true);

        }

        public ICommand IDontCustomerWindCommand
        {
            get
            {
                return new RelayCommand(IDontCustomerWind);
            }
        }

        /// <summary>
        /// Marks the user as a non-customer, which enables the name fields and clears
        /// DocumentNumber, then closes the topmost popup.
        /// </summary>
        private async void IDontCustomerWind()
        {
            this.IsCustomer = false;
            await PopupNavigation.Instance.PopAsync(true);
        }


        /// <summary>
        /// Opens the fixed terms page outside the app through Device.OpenUri.
        /// </summary>
        private void TerminosCondiciones()
        {
            Device.OpenUri(new Uri("https://portal.example/terms-and-conditions/"));
        }
        #endregion


    }
}
