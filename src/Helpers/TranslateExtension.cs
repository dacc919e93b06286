using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Binet.Helpers
{
    [ContentProperty("Text")] // By being able to use a ContentProperty for this markup extension, 
    // we don't have to specify the text property when calling this extension.
    public class TranslateExtension : IMarkupExtension
    {
        private const string ResourceId = "Binet.Resources.AppResources"; // The resource ID as created by Xamarin.Forms.

        private static readonly Lazy<ResourceManager> resmgr = new Lazy<ResourceManager>(() => new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {

            // A null key yields an empty string rather than a failed lookup.
            if (Text == null) { return ""; }

            // Each call applies the stored language to the Multilingual culture before the lookup,
            // so every string follows Settings.Lang.
            if (!string.IsNullOrEmpty(Settings.Lang))
            {
                if (Settings.Lang == "en")
                {

                    Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");

                    CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("en-US");
                }
                else
                {
                    CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("ar");
                }
            }
            else
            {
                // With nothing stored, "ar" is saved for an Arabic device and "en" for any other, so
                // later calls take the branch above in the language this first lookup shows.
                Settings.Lang = CrossMultilingual.Current.CurrentCultureInfo.TwoLetterISOLanguageName == "ar" ? "ar" : "en";
            }

            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            var translation = resmgr.Value.GetString(Text, ci);
            // A missing resource shows the key itself instead of null.
            if (translation == null)
            {
                translation = Text;
            }
            return translation;
        }
    }
}
