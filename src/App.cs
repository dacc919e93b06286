using Binet.Helpers;
using Xamarin.Forms;

namespace Binet
{
    public class App : Application
    {
        public App()
        {
            MainPage = new NavigationPage(new InstructionPage());
        }

        /// <summary>
        /// Stores the language and shows a fresh instructions page, so every text is read again in it.
        /// </summary>
        public void ReloadApp(string lang)
        {
            Settings.Lang = lang;
            MainPage = new NavigationPage(new InstructionPage());
        }
    }
}
