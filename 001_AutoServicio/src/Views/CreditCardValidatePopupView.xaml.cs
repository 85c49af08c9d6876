using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CreditCardValidatePopupView : Rg.Plugins.Popup.Pages.PopupPage
    {
		public CreditCardValidatePopupView()
		{
			// Builds the compiled XAML layout; fields for named markup elements stay null until
			// this runs.
			InitializeComponent();
		}
    }
}
