/*
 * Shows the instructions screen, binding a language picker to an InstructionsViewModel and keeping
 * the picker's title and the view model's Title in step. The button passes that title to the next
 * page.
 */
using Xamarin.Forms;

namespace Binet {
	
	
	public partial class InstructionPage : ContentPage {
		
        public double width;

		private Binet.ViewModels.InstructionsViewModel instructionsView;
		
		public InstructionPage () {
			this.InitializeComponent ();
			NavigationPage.SetHasNavigationBar (this, false);
			this.instructionsView = new Binet.ViewModels.InstructionsViewModel ();
			// The bindings below resolve against this view model, so it must be the BindingContext
			// first.
			base.BindingContext = this.instructionsView;
			this.pickerC.SetBinding (Picker.ItemsSourceProperty, "ReportLanguages");
			this.pickerC.SetBinding (Picker.SelectedItemProperty, "Title");
			var hyplinkTap = new TapGestureRecognizer ();
			hyplinkTap.Tapped += (s, e) => {
				Xamarin.Forms.Device.OpenUri (new System.Uri ("http://quiz.example:70"));
			};
			this.hyplink.GestureRecognizers.Add (hyplinkTap);
			this.hyplink.TextColor = Color.Blue;
			var flow = Helpers.Settings.Lang == "ar" ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
			this.FlowDirection = flow;
		}
		
		void PickerC_SelectedIndexChanged (object sender, System.EventArgs e)
		{
			// With nothing selected, a resource default is used so the title still gets a value.
			if (this.pickerC.SelectedIndex == -1) {
				this.pickerC.SelectedItem = Binet.Resources.AppResources.EnglishArabic;
				this.pickerC.Title = this.pickerC.SelectedItem.ToString ();
			}
			// Any chosen entry, Arabic at index 0 included, replaces the title with its item text.
			if (this.pickerC.SelectedIndex >= 0) {
				var title = this.pickerC.Items [this.pickerC.SelectedIndex];
				this.pickerC.Title = title;
			}
			// Btn_Clicked reads the picker title, so the view model and the next page get the same
			// text.
			this.instructionsView.Title = this.pickerC.Title;
		}
		
		void Btn_Clicked (object sender, System.EventArgs e)
		{
			this.Navigation.PushAsync (new BinetPage (this.pickerC.Title));
		}
		
		protected override bool OnBackButtonPressed ()
		{
			base.Navigation.PopAsync ();
			// Returning true suppresses the platform's own back handling after the explicit pop.
			return true;
		}
		
		async void ArBtn_Clicked (object sender, System.EventArgs e)
		{
			await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync (new PopUpPage ());
		}

		protected override void OnAppearing ()
		{
			// On Android the command runs only when the main navigation stack holds more than one
			// page; on other platforms it runs on every appearance.
			if (Device.RuntimePlatform == Device.Android) {
				if (Application.Current.MainPage.Navigation.NavigationStack.Count > 1) {
					this.instructionsView.changeLang.Execute (Helpers.Settings.Lang);
				}
			} else {
				this.instructionsView.changeLang.Execute (Helpers.Settings.Lang);
			}
			// Reapplied here so a language changed while another page was shown takes effect when
			// this page reappears.
			var flow = Helpers.Settings.Lang == "ar" ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
			this.FlowDirection = flow;
		}
	}
}
