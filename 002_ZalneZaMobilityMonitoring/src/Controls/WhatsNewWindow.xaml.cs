/*
 * Shows the list of new features for a given version, in a dialog sized to the main window. The
 * text comes from a localized resource whose key is built from the version number, and it is split
 * at '#' into one item per feature. Callers can use WindowAvailableForCurrentLanguage to check for
 * that resource first, because the constructor splits the result of the lookup directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using ZalneZa.MobilityMonitoring.MMStringLib;
using System.Globalization;

namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// Interaction logic for WhatsNewWindow.xaml
    /// </summary>
    public partial class WhatsNewWindow : Window
    {
        #region Constructor
        public WhatsNewWindow(string version)
        {
            this.InitializeComponent();

            this.Owner = Configuration.MainWindow;
            SetWindowHight();

            this.TitleText.Text = StringLib.WhatsNewWindow_TitleText.Replace("{!version!}", version);

            string key = GetResourceKey(version);
            string data = StringLib.ResourceManager.GetString(key, new CultureInfo(LocalizationManager.CurrentUserCultureName));
            // Each '#' separates two features, so "A#B#C" gives three items.
            string[] array = data.Split("#".ToCharArray());
            featuresItemsControl.ItemsSource = array;                          
        }

        private void SetWindowHight()
        {
            this.Height = Configuration.MainWindow.ActualHeight;
            this.Width = Configuration.MainWindow.ActualWidth;
        }
        #endregion

        #region Events
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
        #endregion

        private static string GetResourceKey(string version)
        {
            // Dots become underscores, so "2.1.0" looks up "WhatsNewWindow_newInVersion_2_1_0".
            return "WhatsNewWindow_newInVersion_" + version.Replace(".","_");
        }

        public static bool WindowAvailableForCurrentLanguage(string version)
        {
            string key = GetResourceKey(version);
            return LocalizationManager.ResourceStringExistsInCurrentCulture(key);
        }

    }
}
