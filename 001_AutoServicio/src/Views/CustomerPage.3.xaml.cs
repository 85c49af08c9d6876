using AutoServicio.Common;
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
        /// <summary>
        /// XAML is compiled at build time, so markup errors surface when building rather than when
        /// the page opens.
        /// </summary>
        public CustomerPage()
        {
            // Named XAML elements stay null until this runs, so page setup belongs after it.
            InitializeComponent();
        }

        #endregion
    }
}
