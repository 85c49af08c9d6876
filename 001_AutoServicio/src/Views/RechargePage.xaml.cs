/*
 * Shows a page where picking a subscription fetches the recharges available to buy for it and
 * lists them, with a loading popup covering the fetch.
 */
using System;
using AutoServicio.Models;
using AutoServicio.Services;
using AutoServicio.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RechargePage : ContentPage
    {
        public RechargePage()
        {
            InitializeComponent();
        }

        private async void OnChangeSubscription(object sender, EventArgs e)
        {
            // Picker.SelectedIndex is -1 when nothing is picked, so the handler returns before it
            // reads Items.
            if (PickerListsubscripcion.SelectedIndex < 0)  { return; }
          
            var main = MainViewModel.GetInstance();
            var Subcriptionselect = PickerListsubscripcion.Items[PickerListsubscripcion.SelectedIndex];
            await PopupNavigation.Instance.PushAsync(new LoadingPopup());
            // The subscription id is the text before the first hyphen, so an item "12-Basic"
            // requests recharges for 12.
            var recharges = await main.CustomerData.AvailableRechargesToBuyList(Convert.ToInt32(Subcriptionselect.Split('-')[0]));

            AvailableRecharges.ItemsSource = recharges;
            // The popup closes only after the list is filled.
            await PopupNavigation.Instance.PopAsync();
        }

        private void OnChangeSalesItemRecharge(object sender, EventArgs e)
        {

        }

        private void OnChangetxtQuantity(object sender, EventArgs e)
        {

        }
    }
}
