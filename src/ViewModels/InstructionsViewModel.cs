/*
 * Supplies the localized text of an instructions page: four step strings, headings, a title and
 * the list of report language choices. The constructor and changeLang fill every property from
 * AppResources. changeLang first sets the app culture and saves the language to Settings, so the
 * strings read afterwards come in that language. Each setter raises PropertyChanged with its own
 * name, which is how bound views refresh after a language change.
 */
using System.ComponentModel;
using Plugin.Multilingual;
using Binet.Resources;
using Xamarin.Forms;
using Binet.Helpers;
using System.Collections.ObjectModel;
using Binet.Interfaces;

namespace Binet.ViewModels
{
    public  class InstructionsViewModel : INotifyPropertyChanged
    {
        private string _English;
        private string _How;
        private string _First, _Second, _Third, _Forth;
        private string _reportLangT;
        private string _BinetTest;
        private string _Title;
        public InstructionsViewModel()
        {

            English = AppResources.English;
            First = AppResources.first;
            Second = AppResources.second;
            Third = AppResources.third;
            Forth = AppResources.forth;
            How = AppResources.How;
            reportLangT = AppResources.reportLangT;
            BinetTest = AppResources.BinetTest;
            ReportLanguages = new ObservableCollection<string>()
                 {
               AppResources.Arabic,
               AppResources.EnglishL,
               AppResources.EnglishArabic
            };
            // Title starts as the text of the third choice, the combined English and Arabic
            // option.
            Title = AppResources.EnglishArabic;

        }
        public string English
        {
            get => _English;
            set
            {
                _English = value;
                OnPropertyChanged("English");
            }
        }


        public string How
        {
            get => _How;
            set
            {
                _How = value;
                OnPropertyChanged("How");
            }
        }

        public string First
        {
            get => _First;
            set
            {
                _First = value; OnPropertyChanged("First");
            }
        }
        public string Second
        {
            get => _Second;
            set
            {
                _Second = value; OnPropertyChanged("Second");
            }
        }
        public string Third
        {
            get => _Third;
            set
            {
                _Third = value; OnPropertyChanged("Third");
            }
        }
        public string Forth
        {
            get => _Forth;
            set
            {
                _Forth = value; OnPropertyChanged("Forth");
            }
        }

        public string reportLangT
        {
            get => _reportLangT;
            set
            {
                _reportLangT = value; OnPropertyChanged("reportLangT");
            }
        }

        public string BinetTest
        {
            get => _BinetTest;
            set
            {
                _BinetTest = value; OnPropertyChanged("BinetTest");
            }
        }

        public string Title
        {
            get => _Title;
            set
            {
                _Title = value; OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Each read builds a new command. Its string parameter is used directly as the culture
        /// name, such as "ar" or "en".
        /// </summary>
        public Command changeLang
        {
            get
            {
                return new Command<string>((lang) =>
                {
                    // The CultureInfo constructor throws for a null or unknown culture name, so a
                    // bad parameter stops the command before Settings.Lang is saved or any text
                    // changes.
                    CrossMultilingual.Current.CurrentCultureInfo = new System.Globalization.CultureInfo(lang);
                    // Saving the language here lets code that reads Settings.Lang, such as the
                    // BinetViewModel constructor, start in the same language.
                    Settings.Lang = lang;
                    new InstructionPage();

                    // These lookups run after the culture is set, so each one returns the new
                    // language's text and its setter notifies the bound label.
                    English = AppResources.English;
                    First = AppResources.first;
                    Second = AppResources.second;
                    Third = AppResources.third;
                    Forth = AppResources.forth;
                    How = AppResources.How;
                    reportLangT = AppResources.reportLangT;
                    BinetTest = AppResources.BinetTest;
                    // The whole collection is replaced, so the ReportLanguages setter notifies the
                    // picker. The replacement must keep the constructor's item order.
                    ReportLanguages = new ObservableCollection<string>()
                 {
               AppResources.Arabic,
               AppResources.EnglishL,
               AppResources.EnglishArabic
                 };
                    // Reset to the combined option in the new language, matching the title the
                    // constructor starts with.
                    Title = AppResources.EnglishArabic;

                });
            }

        }


        ObservableCollection<string> _ReportLanguages;
        /// <summary>
        /// Only replacing the whole collection through this setter raises ReportLanguages; adding
        /// or removing items relies on the collection's own notifications.
        /// </summary>
        public ObservableCollection<string> ReportLanguages
        {
            get => _ReportLanguages;
            set
            {
                _ReportLanguages = value;
                OnPropertyChanged("ReportLanguages");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills propertyName when it is omitted, though every setter here passes
        /// the name explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
