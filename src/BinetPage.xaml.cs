/*
 * Shows a web report in a WebView and keeps the toolbar and login state in step with the URLs the
 * page visits. The constructor picks a report language from repLang and builds the WebView. It
 * binds the WebView's Source to the view model's URL. webOnNavigating reads each outgoing URL to
 * set Settings.login, loggedIn and the toolbar items, and starts file downloads.
 * webOnEndNavigating hides the loading label and may reload the first Login page once with an
 * Arabic language flag. The menu, language and sign-out handlers all work on the shared loggedIn
 * flag, the stackmenu panel and Settings.Lang.
 */
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Binet.Helpers;
using Binet.ViewModels;
using Binet.Interfaces;
using Binet.Resources;

using System.Threading.Tasks;

namespace Binet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BinetPage : ContentPage
    {
        WebView webView;
        /// <summary>
        /// Count of Arabic reloads of the Login page. It stays 0 until webOnEndNavigating appends
        /// the language flag, then becomes 1 so the reload is not repeated.
        /// </summary>
        int first;
        ToolbarItem InnerSignout, Signout;
        /// <summary>
        /// Page-level copy of Settings.login. It is set from settings at construction and changed
        /// afterwards by the URL checks in webOnNavigating. Menu_Clicked reads it.
        /// </summary>
        bool loggedIn;

        string url;

        BinetViewModel binetViewModel;

        public BinetPage(string repLang)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);

            // Used when repLang matches neither pair of labels; for example, null or "French"
            // gives "arabicenglish".
            var reportLanguage = "arabicenglish";
            if(repLang == "English" || repLang == "انجليزي")
            {
                reportLanguage = "english";
            }
            else if(repLang == "Arabic" || repLang == "عربي")
            {
                reportLanguage = "arabic";
            }

            url = "https://reports.example:50100/BinetNormal?reportLanguage=" + reportLanguage + "&examCode=Binet&productItemId=69&app=m&lang=";

            webView = new WebView
            {
                WidthRequest = Application.Current.MainPage.Width,
                HeightRequest = Application.Current.MainPage.Height,
                Source = new UrlWebViewSource { Url = url }
            };
            // Once BindingContext is set below, the view model's URL drives Source, so assigning
            // binetViewModel.URL later loads a new page.
            webView.SetBinding(WebView.SourceProperty, new Binding("URL"));

            webView.Navigated += webOnEndNavigating;
            webView.Navigating += webOnNavigating;
            stack.Children.Add(webView);

            first = 0;

            // Android drops the menu item and may add a logout item; iOS drops langA and keeps the
            // menu.
            if (Device.RuntimePlatform == Device.Android)
            {
                ToolbarItems.Remove(menu);

                if (Settings.login)
                {
                    AddLogoutBtn();
                }
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                ToolbarItems.Remove(langA);
            }

            loggedIn = false;

            if (Settings.login)
            {
                loggedIn = true;
            }

            // Created after loggedIn is final, so the view model starts with the same login state
            // as the page.
            binetViewModel = new BinetViewModel(loggedIn, url);
            BindingContext = binetViewModel;

            var tapGestureRecognizer = new TapGestureRecognizer();
            // Tapping anywhere on the page content closes an open menu panel.
            tapGestureRecognizer.Tapped += (s, e) => {
                if (stackmenu.IsVisible)
                {
                    stackmenu.IsVisible = false;
                }
            };
            stack.GestureRecognizers.Add(tapGestureRecognizer);

            // Only "ar" gives right-to-left; any other language value gives left-to-right.
            var flow = Binet.Helpers.Settings.Lang == "ar" ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            this.FlowDirection = flow;

        }

        void Menu_Clicked(object sender, System.EventArgs e)
        {
            // Toggles the panel. The signout entry is shown when logged in, but it is not hidden
            // here when logged out.
            if (!stackmenu.IsVisible)
            {
                stackmenu.IsVisible = true;
                if (loggedIn)
                {
                    signout.IsVisible = true;
                }
            }
            else
            {
                stackmenu.IsVisible = false;
            }
        }

        void Signout_Clicked(object sender, System.EventArgs e)
        {
            // Pops this page, then asks App to reload in the current language.
            Navigation.PopAsync(true);
            var app = Application.Current as App;
            app.ReloadApp(Settings.Lang);

        }

        void Lang_Clicked(object sender, System.EventArgs e)
        {
            // Uses the same mapping as the constructor: "ar" gives right-to-left, anything else
            // left-to-right.
            var flow = Settings.Lang == "ar" ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            this.FlowDirection = flow;

            if (stackmenu.IsVisible)
            {
                stackmenu.IsVisible = false;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so the page stays.
            new InstructionPage();
            return true;
        }

        void AddLogoutBtn()
        {

            // A secondary-order item whose command clears cookies through the platform's
            // IDeleteCache service, if one is registered, and then pops the page.
            Signout = new ToolbarItem
            {
                Priority = 1,
                Text = Binet.Resources.AppResources.Logout,                
                Command = new Command(() => {
                    IDeleteCache cookieHandler = DependencyService.Get<IDeleteCache>();
                    if (cookieHandler != null)
                    {
                        cookieHandler.DeleteCookie();
                    }
                    Navigation.PopAsync(true);
                }),
                Order = ToolbarItemOrder.Secondary
            };
            
            // The text is bound to the view model's Logout property. Once the binding resolves, it
            // takes the place of the resource text set above.
            Signout.SetBinding(MenuItem.TextProperty, "Logout");

            ToolbarItems.Add(Signout);
        }

        private async void DownloadAfterDelay(IFileHelper fileHelper, string filepath)
        {
            // Waits ten seconds before handing the path to the file helper.
            await Task.Delay(10000);
            fileHelper.DownloadFileAndSave(filepath, Path.GetFileName(filepath));
        }

        private void webOnNavigating(object sender, WebNavigatingEventArgs e)
        {
            if (LoadingLabel != null)
            {
                LoadingLabel.IsVisible = true;
            }

            // The checks run in order, and a URL can match more than one. For example, a URL with
            // both "BinetNormal" and "Login" skips this branch and falls into the logout branch
            // below.
            if (e.Url.Contains("BinetNormal") && !e.Url.Contains("Login"))
            {
                Settings.login = true;

                loggedIn = true;

                if (Device.RuntimePlatform == Device.iOS)
                {
                    // On iOS, the menu is added back only when the toolbar is empty.
                    if (ToolbarItems.Count <= 0)
                    {
                        ToolbarItems.Add(menu);
                    }
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    // These items are added once, so that a Login url removes them all.
                    if (!ToolbarItems.Contains(langA))
                        ToolbarItems.Add(langA);
                    // Signout is null before the first AddLogoutBtn call, so Contains is false and
                    // the item is created.
                    if (!ToolbarItems.Contains(Signout))
                        AddLogoutBtn();
                }
            }
            if (e.Url.Contains("Login"))
            {
                Settings.login = false;

                loggedIn = false;

                ToolbarItems.Remove(menu);

                // Signout stays null if no logout item was ever built.
                if(Signout != null)
                    ToolbarItems.Remove(Signout);

                ToolbarItems.Remove(langA);
            }
            if (e.Url.Contains("Download"))
            {
                var uri = e.Url;
                var url = new Uri(uri);

                string filepath = "";

                IFileHelper fileHelper = DependencyService.Get<IFileHelper>();

                if (Device.RuntimePlatform == Device.Android)
                {
                    //This code will get the path for saving file.
                    IAndroidExternalStorageWriter storageWriter = DependencyService.Get<IAndroidExternalStorageWriter>();

                    if (storageWriter != null)
                    {
                        // The writer creates the target file from the URL and returns its path. A
                        // null or empty path ends the handler before any download or listener is
                        // set up.
                        filepath = storageWriter.CreateFile(uri);
                    }

                    if (string.IsNullOrEmpty(filepath))
                        return;

                    //This code will download actual file.
                    try
                    {
                        if (fileHelper  != null)
                        {
                            // Runs the delayed download off the calling thread. The catch only
                            // sees exceptions from creating or starting the task.
                            Task task = new Task(() => {
                                DownloadAfterDelay(fileHelper, filepath);
                            });
                            task.Start();
                        }
                    }
                    catch (Exception es)
                    {
                        Application.Current.MainPage.DisplayAlert("Alert", es.Message, "OK");
                    }
                }
                else
                {
                    if (fileHelper  != null)
                    {
                        fileHelper.DownloadFileAndSave(uri, Path.GetFileName(filepath));
                    }
                }

                // A handler is attached on each Download navigation and removes itself once it has
                // heard a download, so the alert shows once and the page is not kept alive.
                EventHandler<DownloadEventArgs> downloaded = null;
                downloaded = (sender2, e2) =>
                {
                    fileHelper.OnFileDownloaded -= downloaded;
                    // The alert appears only when the helper reports the file as saved.
                    if (e2.FileSaved)
                    {
                        DisplayAlert("Downloader", "File Saved Successfully", "Close");
                    }
                };
                fileHelper.OnFileDownloaded += downloaded;
            }
        }

        private void webOnEndNavigating(object sender, WebNavigatedEventArgs e)
        {
            if (LoadingLabel != null)
            {
                LoadingLabel.IsVisible = false;
                // The label is removed from the layout on the first completed navigation. Later
                // visibility changes in webOnNavigating then act on a label that is no longer
                // shown.
                stack.Children.Remove(LoadingLabel);
            }

            if(e.Url.Contains("Login") && first == 0)
            {
                if(Binet.Helpers.Settings.Lang == "ar")
                {

                    // The first Login page is loaded again with "&lang=ar" when the app language
                    // is Arabic; first stops this from repeating, since that reload also lands on
                    // a Login url. It goes through the view model's URL, so the Source binding stays
                    // for the language toggle.
                    binetViewModel.URL = e.Url + "&lang=ar";
                    first++;
                }            
            }
        }
    }
}
