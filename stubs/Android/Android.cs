// Stand-in for the Android platform types that 002's renderer uses (Mono.Android, the design
// support library and Xamarin.Forms' Android platform; none runs or is served here): a plain
// context, a tab layout whose tabs keep their text, position and icon id, and the base tabbed page
// renderer, which shows the selected tab's page. The host (stubs/FormsHost) creates them as Android
// would and calls the listener on tab changes.
namespace Android.Content
{
    public class Context
    {
    }
}

namespace Android.Support.Design.Widget
{
    public class TabLayout
    {
        public interface IOnTabSelectedListener
        {
            void OnTabSelected(Tab tab);

            void OnTabUnselected(Tab tab);

            void OnTabReselected(Tab tab);
        }

        public class Tab
        {
            public string Text { get; set; }

            public int Position { get; set; }

            public int Icon { get; private set; }

            public Tab SetIcon(int resId)
            {
                Icon = resId;
                return this;
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    using global::Android.Content;
    using global::Android.Support.Design.Widget;

    public class TabbedPageRenderer : TabLayout.IOnTabSelectedListener
    {
        public TabbedPageRenderer(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public TabbedPage Element { get; set; }

        void TabLayout.IOnTabSelectedListener.OnTabSelected(TabLayout.Tab tab)
        {
            Element.CurrentPage = Element.Children[tab.Position];
        }

        void TabLayout.IOnTabSelectedListener.OnTabUnselected(TabLayout.Tab tab)
        {
        }

        void TabLayout.IOnTabSelectedListener.OnTabReselected(TabLayout.Tab tab)
        {
        }
    }
}

namespace Xamarin.Forms
{
    using System;

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}
