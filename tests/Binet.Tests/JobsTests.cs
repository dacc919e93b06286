using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Binet.Helpers;
using Xunit;

// The app's state (Settings, Application.Current, the culture) is shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Binet.Tests
{
    /// <summary>The app started on the stand-in phone, with what the phone printed.</summary>
    class Session
    {
        /// <summary>
        /// Named by process id, so two runs of the suite at once get separate folders.
        /// </summary>
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "binet-tests-" + Environment.ProcessId);
        public static readonly string Storage = Path.Combine(Folder, "phone");
        readonly StringWriter output = new StringWriter();

        /// <summary>
        /// Runs before the first Session is built, so the variables are set before any code reads
        /// them; Devices.Storage reads PHONE_STORAGE again on each access.
        /// </summary>
        static Session()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Folder);
            Environment.SetEnvironmentVariable("PHONE_STORAGE", Storage);
        }

        public Phone.Phone Phone { get; }
        public string Screen { get; }

        public Session(string lang, string platform = "Android")
        {
            // A fixed culture, so the phone language that the app falls back to is the same on
            // every machine.
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            Settings.Lang = lang;
            // Clears a login flag that an earlier test may have left true.
            Settings.login = false;
            Phone = new Phone.Phone(platform, output);
            Phone.Start();
            // Holds only what Start printed, the first screen listing.
            Screen = Printed;
        }

        public string Printed
        {
            // Locks the same writer that Phone.Print locks, so a background download printing at
            // the same moment can't interleave with the read.
            get { lock (output) return output.ToString(); }
        }

        /// <summary>Runs the commands and returns what the phone printed for the last one.</summary>
        public string Do(params string[] commands)
        {
            var printed = "";
            foreach (var command in commands)
            {
                // Output builds up in one writer, so taking the text past the old length isolates
                // one command; anything a background task prints meanwhile is included.
                var before = Printed.Length;
                Phone.Do(command);
                printed = Printed.Substring(before);
            }
            return printed;
        }
    }

    public class JobsTests
    {
        /// <summary>
        /// Start of the report address shown in the web view; tests append the report language and
        /// what follows.
        /// </summary>
        const string Report = "https://reports.example:50100/BinetNormal?reportLanguage=";

        [Fact]
        public void Start_ShowsTheInstructionsInTheStoredLanguageOrThePhones()
        {
            // With no stored language, the app takes the phone's culture (en-US, set by Session)
            // and stores "en".
            var first = new Session("");
            Assert.Equal("en", Settings.Lang);
            Assert.StartsWith("[InstructionPage, LeftToRight]", first.Screen);
            Assert.Contains("button ArBtn: عربي", first.Screen);
            Assert.Contains("label lbl: How to get your Binet report", first.Screen);
            Assert.Contains("label hyplink: Open the quiz", first.Screen);
            Assert.Contains("picker pickerC: Arabic / English / English and Arabic; chosen: English and Arabic", first.Screen);
            Assert.Contains("button Btn: Binet Test", first.Screen);

            // Arabic turns the page right to left, and the language button then offers English.
            var arabic = new Session("ar", "iOS");
            Assert.StartsWith("[InstructionPage, RightToLeft]", arabic.Screen);
            Assert.Contains("button ArBtn: English", arabic.Screen);
            Assert.Contains("label: لغة التقرير:", arabic.Screen);
            Assert.Contains("picker pickerC: عربي / انجليزي / انجليزي وعربي; chosen: انجليزي وعربي", arabic.Screen);
        }

        [Fact]
        public void QuizLink_OpensTheQuizSite()
        {
            // Tapping the quiz label ends in Phone.OpenUriAction, which prints "open" and the
            // address.
            Assert.Contains("open http://quiz.example:70\n", new Session("en").Do("tap hyplink"));
        }

        [Fact]
        public void ReportLanguage_EachChoiceBecomesTheTitleAndOpensItsReport()
        {
            // Picker index, item shown and the word the report address carries, e.g. index 2 gives
            // "English and Arabic" and reportLanguage=arabicenglish.
            foreach (var (index, item, language) in new[] { (0, "Arabic", "arabic"), (1, "English", "english"), (2, "English and Arabic", "arabicenglish") })
            {
                var session = new Session("en");
                Assert.Contains($"chosen: {item}; title: {item}", session.Do($"pick pickerC {index}"));
                Assert.Contains($"web view: {Report}{language}&examCode", session.Do("tap Btn"));
            }
        }

        [Fact]
        public void ReportPage_AddressHasTheAppLanguageAndPleaseWaitGoesAfterTheFirstPage()
        {
            var session = new Session("ar");
            var page = session.Do("tap Btn");
            Assert.Contains("[BinetPage, RightToLeft]", page);
            Assert.Contains("label LoadingLabel: من فضلك انتظر...", page);
            Assert.Contains($"web view: {Report}arabicenglish&examCode=Binet&productItemId=69&app=m&lang=ar\n", page);
            // The first navigation removes the loading label; the second shows it does not come
            // back.
            Assert.DoesNotContain("LoadingLabel", session.Do("go https://reports.example:50100/Account/Register"));
            Assert.DoesNotContain("LoadingLabel", session.Do("go https://reports.example:50100/Account/Register"));
        }

        [Fact]
        public void AppLanguage_ThePopupReloadsInTheOtherLanguageOnly()
        {
            var session = new Session("en");
            // Kept to tell a reload, which replaces MainPage, from a popup that only closes.
            var app = session.Phone.App.MainPage;
            Assert.Contains("[PopUpPage", session.Do("tap ArBtn"));
            // Choosing English, the current language, closes the popup and keeps the same
            // MainPage.
            Assert.StartsWith("[InstructionPage, LeftToRight]", session.Do("tap EnBtn"));
            Assert.Same(app, session.Phone.App.MainPage);

            // The first tap opens the popup and the second chooses Arabic in it, which reloads: a
            // new MainPage, "ar" stored and right-to-left text.
            var arabic = session.Do("tap ArBtn", "tap ArBtn");
            Assert.NotSame(app, session.Phone.App.MainPage);
            Assert.Equal("ar", Settings.Lang);
            Assert.StartsWith("[InstructionPage, RightToLeft]", arabic);
            Assert.Contains("label lbl: كيف تحصل على تقرير بينيه", arabic);
        }

        [Fact]
        public void LanguageToggle_SwapsTheLanguageLabelsAndAddress()
        {
            var android = new Session("en");
            android.Do("tap Btn", "go https://reports.example:50100/BinetNormal/Home");
            // On Android the language switch is the toolbar item langA; once tapped, the listing
            // shows Arabic labels and an address ending in lang=ar.
            var arabic = android.Do("tap langA");
            Assert.Equal("ar", Settings.Lang);
            Assert.Contains("toolbar langA: English", arabic);
            Assert.Contains("toolbar: تسجيل الخروج", arabic);
            Assert.EndsWith("&app=m&lang=ar\n", arabic);
            Assert.EndsWith("&app=m&lang=en\n", android.Do("tap langA"));

            var ios = new Session("ar", "iOS");
            // On iOS the switch sits in a menu; after menu, lang and menu again, the listing shows
            // the menu's lang button, now offering Arabic.
            var english = ios.Do("tap Btn", "tap menu", "tap lang", "tap menu");
            Assert.Equal("en", Settings.Lang);
            Assert.Contains("[BinetPage, LeftToRight]", english);
            Assert.Contains("button lang: عربي", english);
            Assert.Contains("&app=m&lang=en\n", english);
        }

        [Fact]
        public void LoginState_FollowsTheAddressAndTheArabicLoginReloadsOnce()
        {
            var session = new Session("ar");
            session.Do("tap Btn");
            // Home and then Report leave the login flag set and the Arabic toolbar shown.
            var loggedIn = session.Do("go https://reports.example:50100/BinetNormal/Home", "go https://reports.example:50100/BinetNormal/Report");
            Assert.True(Settings.login);
            Assert.Contains("toolbar langA: English", loggedIn);
            Assert.Contains("toolbar: تسجيل الخروج", loggedIn);

            var login = "https://reports.example:50100/BinetNormal/Account/Login";
            // Going to the login page clears the flag, hides the toolbar and leaves the web view
            // on the login address with &lang=ar.
            var loggedOut = session.Do($"go {login}");
            Assert.False(Settings.login);
            Assert.DoesNotContain("toolbar", loggedOut);
            Assert.Contains($"web view: {login}&lang=ar\n", loggedOut);
            // A login address with a query gives the same address with &lang=ar.
            Assert.Contains($"web view: {login}&lang=ar\n", session.Do($"go {login}?next=1"));
            session.Do("go https://reports.example:50100/BinetNormal/Home");
            // After logging in again, langA switches from Arabic to English.
            Assert.EndsWith("&app=m&lang=en\n", session.Do("tap langA"));
        }

        [Fact]
        public void Logout_DeletesTheCookiesAndShowsTheInstructions()
        {
            var android = new Session("en");
            android.Do("tap Btn", "go https://reports.example:50100/BinetNormal/Home");
            var page = android.Do("tap Logout");
            // Logout deletes cookies first (Devices prints the count), then the instructions page
            // shows.
            Assert.StartsWith("cookies deleted", page);
            Assert.Contains("[InstructionPage", page);

            var ios = new Session("en", "iOS");
            // The iOS menu offers no sign-out before login.
            Assert.DoesNotContain("signout", ios.Do("tap Btn", "tap menu"));
            var app = ios.Phone.App.MainPage;
            ios.Do("tap menu", "go https://reports.example:50100/BinetNormal/Home", "tap menu");
            page = ios.Do("tap signout");
            Assert.StartsWith("cookies deleted", page);
            Assert.Contains("[InstructionPage, LeftToRight]", page);
            // Signing out on iOS reloads the app, so MainPage is a new object.
            Assert.NotSame(app, ios.Phone.App.MainPage);
        }

        [Fact]
        public void Menu_OpensClosesAndClosesOnATapOfThePage()
        {
            var session = new Session("en", "iOS");
            Assert.Contains("button lang: عربي", session.Do("tap Btn", "tap menu"));
            Assert.DoesNotContain("button lang", session.Do("tap menu"));
            session.Do("tap menu");
            // Tapping the page element named stack closes an open menu.
            Assert.DoesNotContain("button lang", session.Do("tap stack"));
        }

        [Fact]
        public void Download_SavesTheFileAndAlerts()
        {
            // The source file sits in the test folder; saved is where Devices puts Download files
            // under PHONE_STORAGE.
            var file = Path.Combine(Session.Folder, "Download", "report.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "the report");
            var saved = Path.Combine(Session.Storage, "Download", "report.txt");

            var android = new Session("en");
            android.Do("tap Btn", "go https://reports.example:50100/BinetNormal/Download/");
            // On Android, nothing reaches the Download folder in PHONE_STORAGE for this address.
            Assert.False(Directory.Exists(Path.Combine(Session.Storage, "Download")));

            var ios = new Session("en", "iOS");
            // A file address, which Devices.Read reads from disk, so no network is needed.
            ios.Do("tap Btn", "go " + new Uri(file).AbsoluteUri);
            // The save runs on a background task; this polls up to 50 × 100 ms = 5 s for the alert
            // that Phone's alert handler prints.
            for (var i = 0; i < 50 && !ios.Printed.Contains("alert: "); i++)
                Thread.Sleep(100);
            Assert.Contains("alert: Downloader: File Saved Successfully", ios.Printed);
            Assert.Equal("the report", File.ReadAllText(saved));
        }
    }
}
