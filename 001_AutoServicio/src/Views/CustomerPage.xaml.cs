/*
 * Asks the customer to confirm logging out when the hardware back button is pressed, and on "Si"
 * clears the session and returns to a fresh login screen.
 */
using System;
using System.Collections.Specialized;
using AutoServicio.Helpers;
using AutoServicio.ViewModels;
using Rg.Plugins.Popup.Services;
using AutoServicio.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerPage : ContentPage
    {
        #region Constructor   
        public CustomerPage()
        {
            InitializeComponent();

            Plugin.DownloadManager.CrossDownloadManager.Current.CollectionChanged +=
                  new NotifyCollectionChangedEventHandler((s, e) => { });
        }
        #endregion

        protected override bool OnBackButtonPressed()
        {
            // The alert is awaited inside this main-thread callback, so the override returns
            // before the user answers.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var answer = await DisplayAlert(
                    "Información",
                    "¿Desea cerrar la sesión?",
                    "Si",
                    "No");
                if (answer)
                {
                    var main = MainViewModel.GetInstance();
                    // The token is cleared both in memory and in the persisted settings.
                    main.Token.AccessToken = string.Empty;
                    Settings.Token = string.Empty;
                    App.Master = null;
                    main.Login = new LoginViewModel();
                    // Replacing MainPage starts a new navigation stack rooted at LoginPage,
                    // discarding the customer pages behind it.
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                }
            });
            // Returning true always blocks the default back navigation, so the page is left only
            // through the logout branch above.
            return true;
        }
    }
}
