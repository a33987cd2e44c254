using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Threading;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring
{
    /// <summary>
    /// The cultures the application offers and the culture it runs in.
    /// </summary>
    public static class LocalizationManager
    {
        /// <summary>
        /// The format culture of the system, taken before the application changes any culture.
        /// </summary>
        private static readonly string systemFormatCultureName = Thread.CurrentThread.CurrentCulture.Name;

        /// <summary>
        /// The offered cultures: the language name as key, the culture name as value.
        /// </summary>
        public static readonly Dictionary<string, string> AvailableCultures = new Dictionary<string, string>
        {
            { "Deutsch", "de-DE" },
            { "English", "en-US" },
            { "Français", "fr-FR" },
            { "Italiano", "it-IT" },
            { "Dansk", "da-DK" },
            { "Norsk", "nb-NO" },
            { "Svenska", "sv-SE" },
            { "Español", "es-ES" }
        };

        /// <summary>
        /// The culture given to users (the administrator and default user of the installation, the
        /// sample names): the system's format culture made one of the offered cultures.
        /// </summary>
        public static string CurrentSystemFormatCultureName
        {
            get { return OfferedCultureName(systemFormatCultureName); }
        }

        /// <summary>
        /// The culture itself when it is offered, else the offered culture of the same language, else en-US.
        /// </summary>
        public static string OfferedCultureName(string cultureName)
        {
            string language = new CultureInfo(cultureName).TwoLetterISOLanguageName;
            return AvailableCultures.Values.FirstOrDefault(name => name == cultureName)
                ?? AvailableCultures.Values.FirstOrDefault(name => new CultureInfo(name).TwoLetterISOLanguageName == language)
                ?? "en-US";
        }

        /// <summary>
        /// The culture of the logged in user.
        /// </summary>
        public static string CurrentUserCultureName
        {
            get
            {
                string culture = Configuration.CurrentUser.Culture;
                return String.IsNullOrWhiteSpace(culture) ? CurrentSystemFormatCultureName : culture.Trim();
            }
        }

        /// <summary>
        /// The language of the logged in user's culture, e.g. "de" for "de-DE".
        /// </summary>
        public static string CurrentUserMainCultureName
        {
            get { return new CultureInfo(CurrentUserCultureName).TwoLetterISOLanguageName; }
        }

        /// <summary>
        /// Makes the culture the one of the application: its formats and its texts.
        /// </summary>
        public static void ChangeCulture(CultureInfo culture)
        {
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            StringLib.Culture = culture;
        }

        /// <summary>
        /// Whether the text with the key is translated into the language of the current culture
        /// (the neutral texts are English).
        /// </summary>
        public static bool ResourceStringExistsInCurrentCulture(string key)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            while (!culture.Equals(CultureInfo.InvariantCulture))
            {
                ResourceSet resourceSet = StringLib.ResourceManager.GetResourceSet(culture, true, false);
                if (resourceSet != null && resourceSet.GetString(key) != null)
                    return true;
                culture = culture.Parent;
            }
            return Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "en"
                && StringLib.ResourceManager.GetString(key, CultureInfo.InvariantCulture) != null;
        }
    }
}
