/*
 * Holds the report language choices (Arabic, English, and both) as a bindable collection filled
 * from AppResources when the object is constructed.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using Binet.Resources;

namespace Binet.ViewModels
{
    public class PickerViewModel : INotifyPropertyChanged
    {
        private ObservableCollection<string> reportLanguages;

        /// <summary>
        /// Only replacing the whole collection through this setter raises ReportLanguages; item
        /// edits notify through the collection itself.
        /// </summary>
        public ObservableCollection<string> ReportLanguages
        {
            get => reportLanguages;
            set
            {
                reportLanguages = value;
                OnPropertyChanged("ReportLanguages");
            }
        }


        public PickerViewModel()
        {
            // Assigns the field directly, so no change is raised. The items stay in the
            // construction-time culture until ReportLanguages is replaced.
            reportLanguages = new ObservableCollection<string>()
            {
               AppResources.Arabic,
               AppResources.EnglishL,
               AppResources.EnglishArabic
            };
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// There is no CallerMemberName attribute here, so every caller must pass the property
        /// name.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
