/*
 * Language picker popup: each button closes the popup with animation, then asks the App to reload
 * in Arabic or English unless that language is already stored.
 */
using Xamarin.Forms;

namespace Binet
{
	public partial class PopUpPage : Rg.Plugins.Popup.Pages.PopupPage
	{
		Binet.ViewModels.InstructionsViewModel instructionsView = new Binet.ViewModels.InstructionsViewModel();
		InstructionPage InstructionPage = new InstructionPage();

		public PopUpPage()
		{
			this.InitializeComponent();
		}

		void Handle_ClickedAr(object sender, System.EventArgs e)
		{
			Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
			// An empty stored language also differs from "ar" and "en", so the first choice always
			// reloads.
			if (Helpers.Settings.Lang != "ar")
			{
				((App)Application.Current).ReloadApp("ar");
			}
		}

		void Handle_ClickedEn(object sender, System.EventArgs e)
		{
			Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
			if (Helpers.Settings.Lang != "en")
			{
				((App)Application.Current).ReloadApp("en");
			}
		}
	}
}
