/*
 * Checks a customer's identity document against a remote service while they fill in the
 * registration page, and warns them when the document is unknown or the check fails. When the
 * document number field loses focus, the selected document type is split into an id and a name.
 * Only the names Cédula, Pasaporte and RNC go on to validation. Validation runs only while the
 * customer switch is on: it first checks connectivity, then sends a GET request to the base URL in
 * the shared configuration. Each time the page appears, a popup is pushed over it.
 */
using AutoServicio.Helpers;
using AutoServicio.Models;
using AutoServicio.Services;
using AutoServicio.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationPage : ContentPage
    {
        public RegistrationPage()
        {
            InitializeComponent();
            
            // The check runs on every loss of focus, so leaving the field again repeats the remote
            // call.
            txtDocumentNumber.Unfocused += (s, e) => { validateCustomerCRM(); };

        }

        private void validateCustomerCRM()
        {
            // With no selection nothing is checked. Items are read as "id - name", so "1 - Cédula"
            // gives id "1" and name "Cédula".
            if (!string.IsNullOrEmpty((string)selectDocumentType.SelectedItem))
            {
                var doctypevalue = ((string)selectDocumentType.SelectedItem).Split('-')[1].Trim();
                var doctypeId = ((string)selectDocumentType.SelectedItem).Split('-')[0].Trim();

                // All three branches pass the same arguments, and any other type name skips
                // validation.
                if (doctypevalue.Equals("Cédula"))
                {
                    CrmValidate(doctypeId, txtDocumentNumber.Text);
                }
                
                if (doctypevalue.Equals("Pasaporte"))
                {
                    CrmValidate(doctypeId, txtDocumentNumber.Text);
                }

                if (doctypevalue.Equals("RNC"))
                {
                    CrmValidate(doctypeId, txtDocumentNumber.Text);
                }

            }
        }

        private async void CrmValidate(string documenttype, string documentnumber)
        {

            // While the switch is off, nothing is sent and no alert is shown.
            if (isCustomer.IsToggled)
            {
                MainViewModel instance = MainViewModel.GetInstance();
                ApiService apiService = new ApiService();
                Response checkConnect = await apiService.CheckConnection();
                // If there is no connection, the request is never sent and the service's message
                // is shown instead.
                if (!checkConnect.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("error connection", checkConnect.Message, "Aceptar");
                    return;
                }

                // The document number and the type id go into the query string exactly as they
                // were entered.
                Response response = await apiService.Get<CustomerInfoViewModel>(instance.Configuration.UrlBase, "api/customer-validate", "?documentNumber=" + documentnumber + "&&documentType=" + documenttype);
                CustomerInfoViewModel dataResult = (CustomerInfoViewModel)response.Result;

                // When the call succeeds and returns a customer, no message is shown.
                if (response.IsSuccess)
                {
                    // A null result is read as an unknown customer; the warning names the ID card,
                    // or the document for the other types.
                    if (dataResult == null)
                    {
                        string mensajeDocumento = "Estimado Cliente, " + (documenttype == "1" ? "la cédula ingresada no está registrada" : "el documento ingresado no está registrado") + " en nuestro sistema de Clientes. Favor intentar nuevamente o contactarnos al 809-555-0100.";
                        await Application.Current.MainPage.DisplayAlert("Información", mensajeDocumento, "Aceptar");
                    }
                }
                else
                {
                    var errors = new StringBuilder();
                    foreach (var item in response.Errors)
                    {
                        // Each error is shown on its own line.
                        errors.Append(item + "\n");
                    }
                    // A failure with no errors listed is shown by its message.
                    if (errors.Length == 0)
                    {
                        errors.Append(response.Message);
                    }

                    // If there are no errors and the message is empty, no alert is shown.
                    if (errors.Length > 0)
                    {
                        await Application.Current.MainPage.DisplayAlert("Información", errors.ToString(), "Aceptar");
                    }

                }
            }
        }

        /// <summary>
        /// The popup is pushed every time the page appears, not only the first time.
        /// </summary>
        protected override async void OnAppearing()
        {
            await PopupNavigation.Instance.PushAsync(new CustomerWindPopup());
        }
    }
}
