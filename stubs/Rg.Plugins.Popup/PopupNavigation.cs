// Stand-in for the Rg.Plugins.Popup package, which no registry serves here: a popup page and the stack
// of open popups, with only the members that the app calls. The host (stubs/Phone) shows the top popup
// above the current page.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        readonly List<PopupPage> popupStack = new List<PopupPage>();

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        public IReadOnlyList<PopupPage> PopupStack => popupStack;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            popupStack.Add(page);
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (popupStack.Count > 0)
                popupStack.RemoveAt(popupStack.Count - 1);
            return Task.CompletedTask;
        }
    }
}
