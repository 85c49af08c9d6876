/*
 * Code-behind for a Xamarin.Forms page that builds its layout from compiled XAML and adds no logic
 * of its own.
 */
using AutoServicio.Models;
using AutoServicio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microcharts;
using AutoServicio.Interfaces;

namespace AutoServicio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditCardNewPage : ContentPage
    {
        public CreditCardNewPage()
        {
            // Creates the XAML-defined controls; named elements are null until this runs.
            InitializeComponent();
        }

        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
