/*
 * Popup page whose content and layout come entirely from its paired compiled XAML.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChangePasswordPopup : PopupPage
    {
		public ChangePasswordPopup ()
		{
			// Builds the XAML-declared elements, so it must run before they are used.
			InitializeComponent ();
		}
	}
}
