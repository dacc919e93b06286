// Stand-in for the Plugin.Multilingual package, which no registry serves here: only the member that
// the app calls. The current culture is the app's language: reading it gives the current UI culture
// (the phone's language at start), setting it sets the culture and UI culture that resources read.
using System.Globalization;

namespace Plugin.Multilingual
{
    public static class CrossMultilingual
    {
        public static Multilingual Current { get; } = new Multilingual();
    }

    public class Multilingual
    {
        public CultureInfo CurrentCultureInfo
        {
            get => CultureInfo.CurrentUICulture;
            set
            {
                CultureInfo.CurrentCulture = value;
                CultureInfo.CurrentUICulture = value;
            }
        }
    }
}
