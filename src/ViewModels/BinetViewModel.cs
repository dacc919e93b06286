/*
 * Backs a page that shows a web address built from a base URL plus the current language code,
 * along with localized labels, a language toggle and a logout action. The constructor and
 * changeLang both fill Name, English and Logout from AppResources and rebuild URL from _url, and
 * bound views refresh through PropertyChanged. changeLang flips Settings.Lang between "ar" and
 * "en" and sets the app culture before the labels are read again. logoutC asks a platform service
 * to delete cookies.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using System.Threading.Tasks;
using Binet.Helpers;
using Binet.Interfaces;
using System.ComponentModel;
using Plugin.Multilingual;
using Binet.Resources;

namespace Binet.ViewModels
{
    public class BinetViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// URL joins the base and Settings.Lang with no separator: a base "B" with language "ar"
        /// gives "Bar".
        /// </summary>
        public BinetViewModel(bool loggedIn, string url)
        {
            Name = AppResources.PleaseWait;
            English = AppResources.English;
            Logout = AppResources.Logout;
            CancelCommand = new Command(async () => await Cancel());
            Lang = Settings.Lang;
            _url = url;
            URL = url + Lang;
        }

        private string _Name;
        private string _English;
        private string _Lang;
        private string _URL;
        private ObservableCollection<binetComp> _List;

        public string Name
        {
            get => _Name;
            set
            {
                _Name = value; OnPropertyChanged("Name");
            }
        }

        public string English
        {
            get => _English;
            set
            {
                _English = value; OnPropertyChanged("English");
            }
        }

        public string Lang
        {
            get => _Lang;
            set { _Lang = value; OnPropertyChanged("Lang"); }
        }

        public string URL
        {
            get => _URL;
            set { _URL = value; OnPropertyChanged("URL"); }
        }
        public ObservableCollection<binetComp> List
        {
            get => _List;
            set
            {
                _List = value;
                OnPropertyChanged("List");
            }
        }

        /// <summary>
        /// Holds the bare base address, so changeLang can append a new language code without first
        /// stripping the old one.
        /// </summary>
        public string _url { get; set; }

        /// <summary>
        /// Each read of this property builds a new command.
        /// </summary>
        public Command changeLang
        {
            get
            {
                return new Command<string>((lang) =>
                {
                    bool rightToLeft = false;

                    // rightToLeft is true when switching away from non-Arabic into Arabic, which selects
                    // right-to-left below.
                    if (Settings.Lang != "ar")
                    {
                        rightToLeft = true;
                    }
                    // The command parameter is overwritten, because the new language comes from
                    // the stored one. rightToLeft above must be computed before Settings.Lang is
                    // updated below. With Settings.Lang "en", rightToLeft is true, lang becomes
                    // "ar" and URL ends in "ar". With "ar", lang becomes "en" and the direction is
                    // left-to-right.
                    lang = Settings.Lang == "ar" ? "en" : "ar";

                    CrossMultilingual.Current.CurrentCultureInfo = new System.Globalization.CultureInfo(lang);
                    var direction = rightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                    Settings.Lang = lang;
                    new BinetPage("").FlowDirection = direction;

                    // These run after the culture is set, so the resource strings come back in the
                    // new language and each setter notifies bound views.
                    Name = AppResources.PleaseWait;
                    English = AppResources.English;
                    Logout = AppResources.Logout;
                    URL = _url + lang;
                });
            }
        }
        public Command logoutC
        {
            get
            {
                return new Command(() =>
                {
                    // Get returns null when no platform implementation of IDeleteCache is
                    // registered, and the cookie call is then skipped.
                    var cookieHandler = DependencyService.Get<IDeleteCache>();
                    if (cookieHandler != null)
                    {
                        cookieHandler.DeleteCookie();
                    }
                });
            }
        }

        private string _Logout;
        public string Logout
        {
            get => _Logout;
            set
            {
                _Logout = value;
                OnPropertyChanged("Logout");
            }
        }



        public ICommand CancelCommand { get; set; }


        private async Task Cancel()
        {
            await Task.CompletedTask;
        }




        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setters pass the name explicitly; when it is omitted, CallerMemberName supplies the
        /// calling member's name.
        /// </summary>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
