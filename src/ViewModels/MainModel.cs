/*
 * Exposes two bindable strings, Lang and English, that raise PropertyChanged when set, plus an
 * update command. Nothing in the class assigns them, so both start null.
 */
using System.Windows.Input;
using Xamarin.Forms;
using System.ComponentModel;
using Binet.Resources;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms.Xaml;
using Binet.Helpers;
using Plugin.Multilingual;

namespace Binet.ViewModels
{
    class MainModel : INotifyPropertyChanged
    {
        private string _lang;
        public string Lang
        {
            get { return _lang; }
            set
            {
                _lang = value;
                OnPropertyChanged("Lang");
            }
        }
        private string _English;
        public string English
        {
            get => _English;
            set
            {
                _English = value;
                OnPropertyChanged("English");
            }
        }

        private ICommand _updateCommand { get; }
        /// <summary>
        /// Each read returns a new Command instance.
        /// </summary>
        public ICommand updateCommand
        {
            get
            {
                return new Command(() =>
             {
             
             });
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Uses the name passed in, or the caller's member name when none is given. With no
        /// subscribers, the null check skips the call.
        /// </summary>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
     
        public MainModel()
        {
            
        }
    }
}
