using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Binet.Helpers {
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings {
        private static ISettings AppSettings {
            get {
                return CrossSettings.Current;
            }
        }
        #region Setting Constants

        /// <summary>
        /// Stored under the key "Lang"; an empty string means no choice yet, and TranslateExtension
        /// then fills it from the current culture.
        /// </summary>
        public static string Lang {
            get {
                // Reads return an empty string, never null, until a value is written.
                return AppSettings.GetValueOrDefault (nameof (Lang), "");
            }
            set {
                AppSettings.AddOrUpdateValue (nameof (Lang), value);
            }
        }
        /// <summary>
        /// Stored under the key "login" and false until first written.
        /// </summary>
        public static bool login {
            get {
                return AppSettings.GetValueOrDefault (nameof (login), false);
            }
            set {
                AppSettings.AddOrUpdateValue (nameof (login), value);
            }
        }


        #endregion
    }
}
