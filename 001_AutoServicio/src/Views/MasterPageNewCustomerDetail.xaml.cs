/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MasterPageNewCustomerDetail : ContentPage
	{
		public MasterPageNewCustomerDetail ()
		{
			// Builds the controls declared in the page's XAML.
			InitializeComponent ();
		}
	}
}
