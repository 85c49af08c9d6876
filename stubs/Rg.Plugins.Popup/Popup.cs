// Stand-in for the Rg.Plugins.Popup package (not served by any registry here): a popup page and
// the navigation that keeps the real stack of open popups. Drawing them is the host's part.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Contracts;

    public class PopupNavigation : IPopupNavigation
    {
        readonly List<PopupPage> popupStack = new List<PopupPage>();

        public static IPopupNavigation Instance { get; } = new PopupNavigation();

        public IReadOnlyList<PopupPage> PopupStack => popupStack;

        public static Task PopAllAsync(bool animate = true) => Instance.PopAllAsync(animate);

        /// <summary>
        /// Ignores animate and draws nothing, unlike the real package, which animates and renders
        /// the popup.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            popupStack.Add(page);
            page.Parent = Application.Current;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (popupStack.Count > 0)
            {
                Remove(popupStack[popupStack.Count - 1]);
            }
            return Task.CompletedTask;
        }

        Task IPopupNavigation.PopAllAsync(bool animate)
        {
            while (popupStack.Count > 0)
            {
                Remove(popupStack[popupStack.Count - 1]);
            }
            return Task.CompletedTask;
        }

        void Remove(PopupPage page)
        {
            popupStack.Remove(page);
            page.SendDisappearing();
            page.Parent = null;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    /// <summary>
    /// Empty here; the real class adds popup push and pop methods to INavigation.
    /// </summary>
    public static class NavigationExtension
    {
    }
}
