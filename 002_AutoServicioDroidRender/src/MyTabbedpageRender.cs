/*
 * Registers this renderer for every Xamarin.Forms TabbedPage on Android and takes over the
 * tab-selection callbacks. On selection it switches the current page and sets a tab's icon by its
 * title. On deselection it swaps in the matching drawable with the gris suffix.
 */
using Android.Support.Design.Widget;
using AutoServicio.Droid.Render;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(TabbedPage), typeof(MyTabbedpageRender))]

namespace AutoServicio.Droid.Render
{
    public class MyTabbedpageRender : Xamarin.Forms.Platform.Android.AppCompat.TabbedPageRenderer, TabLayout.IOnTabSelectedListener
    {

        public MyTabbedpageRender(Android.Content.Context context) : base(context)
        {
        }

        void TabLayout.IOnTabSelectedListener.OnTabSelected(TabLayout.Tab tab)
        {
            // A null tab returns before any page or icon change.
            if (tab == null) return;

            // This replaces the base renderer's listener, so it shows the tab's page itself.
            Element.CurrentPage = Element.Children[tab.Position];

            // Matching is on the displayed title text. A renamed or translated title falls through
            // and keeps whatever icon it had.
            switch (tab.Text)
            {
                case "Balance": tab.SetIcon(Resource.Drawable.icon_currency_usd_circle); break;
                case "Factura": tab.SetIcon(Resource.Drawable.icon_file_document); break;
                case "Pendiente": tab.SetIcon(Resource.Drawable.icon_format_annotation_plus); break;
                case "Aplicada": tab.SetIcon(Resource.Drawable.icon_check); break;
            }

        }

        void TabLayout.IOnTabSelectedListener.OnTabUnselected(TabLayout.Tab tab)
        {
            if (tab == null) return;

            // Each title maps to the same drawable name as in OnTabSelected plus the gris suffix,
            // so both switches must list the same titles.
            switch (tab.Text)
            {
                case "Balance": tab.SetIcon(Resource.Drawable.icon_currency_usd_circlegris); break;
                case "Factura": tab.SetIcon(Resource.Drawable.icon_file_documentgris); break;
                case "Pendiente": tab.SetIcon(Resource.Drawable.icon_format_annotation_plusgris); break;
                case "Aplicada": tab.SetIcon(Resource.Drawable.icon_checkgris); break;
            }
        }

    }
}
