/*
 * Runs a modal dialog, sized to the main window, in which a user either logs in as an existing
 * customer or registers as a new one, picking a country and a distributor fetched from the
 * licensing server. The constructor decides which fields can be edited and, when a country choice
 * is allowed, starts the asynchronous country load. Selecting a country then triggers the
 * distributor load through the selection-changed handler. The button handlers record which action
 * was chosen, validate that action's fields, and close with a true result only when validation
 * passes. The caller reads the entered values back through the public properties, which read the
 * controls directly.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LicensingClientLib;
using LicensingModels;

namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// Interaction logic for ClientRegistrationWindow.xaml
    /// </summary>
    public partial class ClientRegistrationWindow : Window
    {
        /// <summary>
        /// Set once by the constructor; ValidateRegistrationValues reads it to skip the
        /// company-name check, because an existing customer's name arrives prefilled and locked.
        /// </summary>
        private bool alreadyCustomer;
        /// <summary>
        /// Captured at the end of the constructor so both validators can restore each box's border
        /// after an earlier failed attempt painted it red.
        /// </summary>
        private Brush defaultTextBoxBorderBrush;
        /// <summary>
        /// Re-entrancy guard for countryComboBox_SelectionChanged, which changes the selection
        /// itself when expanding the 'more' entry; without the flag that change would start a
        /// second, nested distributor load.
        /// </summary>
        private bool countryComboBox_SelectionChanged_Enabled = true;

        public ClientRegistrationWindow(bool alreadyCustomer, string companyName, bool isLegacyLicensePresent)
        {
            this.alreadyCustomer = alreadyCustomer;

            InitializeComponent();
            // Owner and the size copied in SetWindowHight both come from Configuration.MainWindow,
            // so the dialog opens over the main window and matches its size.
            this.Owner = Configuration.MainWindow;

            // Écran size
            SetWindowHight();

            // If already customer show login panel, else show register panel
            if (alreadyCustomer)
            {
                // An existing customer's company name comes from the caller and cannot be edited
                // here.
                this.companyNameTextBox.IsEnabled = false;
                this.companyNameTextBox.Text = companyName;

                // When there is no legacy license, the country and distributor have NOT been picked when the license was evaluated
                if (isLegacyLicensePresent)
                {
                    this.countryComboBox.IsEnabled = true;
                    this.distributorComboBox.IsEnabled = true;
                    // Not awaited: PopulateCountryList is async void, so the constructor returns
                    // while the server request is still pending, and the combo box fills after the
                    // await resumes.
                    PopulateCountryList();
                }
                else
                {
                    // No country list is requested on this branch, so both combo boxes stay empty
                    // as well as disabled.
                    this.countryComboBox.IsEnabled = false;
                    this.distributorComboBox.IsEnabled = false;
                }
            }
            else
                PopulateCountryList();
            defaultTextBoxBorderBrush = loginEmailTextBox.BorderBrush;
        }

        private void SetWindowHight()
        {
            // ActualHeight and ActualWidth give the main window's current rendered size, not its
            // requested Height and Width.
            this.Height = Configuration.MainWindow.ActualHeight;
            this.Width = Configuration.MainWindow.ActualWidth;
        }

        /// <summary>
        /// Fills the country combo box from the server list, adds a trailing 'more' entry, and
        /// selects the entry matching the machine's current region. Because the method is async
        /// void, it catches every failure here, reports it, and closes the dialog.
        /// </summary>
        private async void PopulateCountryList()
        {
            try
            {
                using (var client = new LicensingClient(Configuration.LicenseServerUrl))
                {
                    // Clear items, if any
                    countryComboBox.Items.Clear();

                    // Retrieve available countries
                    var countries = await client.GetAllDistributorCountriesV2();

                    // Six fixed codes are appended when the server list lacks them, so they are
                    // offered in any case. Each code is added at most once, and the added entries
                    // follow the server's entries in this order.
                    if (!countries.Where(c => c.CountryCode == "CH").Any()) countries.Add(new CountryInfo("CH"));
                    if (!countries.Where(c => c.CountryCode == "DE").Any()) countries.Add(new CountryInfo("DE"));
                    if (!countries.Where(c => c.CountryCode == "AT").Any()) countries.Add(new CountryInfo("AT"));
                    if (!countries.Where(c => c.CountryCode == "DK").Any()) countries.Add(new CountryInfo("DK"));
                    if (!countries.Where(c => c.CountryCode == "NO").Any()) countries.Add(new CountryInfo("NO"));
                    if (!countries.Where(c => c.CountryCode == "SE").Any()) countries.Add(new CountryInfo("SE"));

                    // Add items, if any
                    int index = 0;
                    // index starts at 0, so if no country matches the current region the first
                    // entry is selected, and if several match, the last one wins. Example: when
                    // the third entry matches, Count is 3 right after its Add, so index becomes 2.
                    foreach (var country in countries)
                    {
                        countryComboBox.Items.Add(new ComboBoxItem()
                        {
                            Content = country.CountryName,
                            Tag = country
                        });

                        // Make current country active
                        if (System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName == country.CountryCode)
                        {
                            index = countryComboBox.Items.Count - 1;
                        }
                    }

                    // Add 'more' country
                    countryComboBox.Items.Add(new ComboBoxItem()
                    {
                        Content = MMStringLib.StringLib.ClientRegistrationWindow_moreCountries,
                        Tag = "more"
                    });

                    // Setting SelectedIndex raises SelectionChanged, which loads the distributors
                    // for the preselected country. The 'more' entry is never preselected because
                    // index only ever points at a country entry.
                    countryComboBox.SelectedIndex = index;
                }
            }
            catch (Exception ex)
            {
                // Only one message is reported: when there is an inner exception, its message
                // replaces the outer one rather than being appended to it.
                string exceptionFullMessage = ex.Message;
                if (ex.InnerException != null)
                {
                    exceptionFullMessage = ex.InnerException.Message;
                }

                Logger.Log(LogType.LicensingError, "Error retrieving country list: " + exceptionFullMessage);

                MessageBox.Show(MMStringLib.StringLib.OnlineLicensing_ErrorRetrievingCountryList_text + " "
                    + exceptionFullMessage,
                    MMStringLib.StringLib.OnlineLicensing_ErrorRetrievingCountryList_caption);
                // Setting DialogResult to false closes the dialog as cancelled, so a failed
                // country load ends the whole login or registration attempt.
                this.DialogResult = false;
            }
        }

        /// <summary>
        /// Both flags are set by the button handlers and tell the caller, after a true
        /// DialogResult, whether the login fields or the registration fields hold the values to
        /// use.
        /// </summary>
        public bool LoginButtonHit { get; private set; } = false;
        public bool RegisterButtonHit { get; private set; } = false;

        /// <summary>
        /// These properties read the controls on every access rather than caching, so the caller
        /// sees whatever the fields hold at the moment it reads them.
        /// </summary>
        public string LoginEmail { get { return loginEmailTextBox.Text; } }
        public string LoginPassword { get { return loginPasswordTextBox.Password; } }

        public string CompanyName { get { return companyNameTextBox.Text; } }
        public string FirstName { get { return firstNameTextBox.Text; } set { firstNameTextBox.Text = value; } }
        public string LastName { get { return lastNameTextBox.Text; } set { lastNameTextBox.Text = value; } }
        public Sex Sex
        {
            // Returns Male when the male button is checked and Female otherwise. The setter checks
            // the matching button, and any other enum value leaves both buttons as they are.
            get { if (maleRadioButton.IsChecked.Value) return Sex.Male; else return Sex.Female; }
            set { if (value == Sex.Male) maleRadioButton.IsChecked = true; if (value == Sex.Female) femaleRadioButton.IsChecked = true; }
        }
        public string Email { get { return emailTextBox.Text; } }
        public string Password { get { return passwordTextBox.Password; } }
        public string CountryCode
        {
            get
            {
                // The selected item's Tag holds the CountryInfo that PopulateCountryList or the
                // 'more' expansion stored there.
                return ((this.countryComboBox.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag as CountryInfo).CountryCode;
            }
            set
            {
                ComboBoxItem item = null;
                foreach (ComboBoxItem combBoxItem in countryComboBox.Items)
                {
                    // The 'more' entry's Tag is a string, so it is skipped before the cast to
                    // CountryInfo.
                    if (combBoxItem.Tag.ToString() == "more")
                        continue;
                    if ((combBoxItem.Tag as CountryInfo).CountryCode == value)
                    {
                        item = combBoxItem;
                        break;
                    }
                }
                // An unknown code, or one set before the list has loaded, leaves the selection
                // unchanged. Setting IsSelected raises SelectionChanged and so reloads the
                // distributors for that country.
                if (item != null)
                {
                    item.IsSelected = true;
                }
            }
        }
        public Guid DistributorId
        {
            get
            {
                return ((distributorComboBox.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag as DistributorInfo).ID;
            }
            set
            {
                ComboBoxItem item = null;
                foreach (ComboBoxItem combBoxItem in distributorComboBox.Items)
                {
                    // Matches by ID; when no item matches, the current selection is kept.
                    if ((combBoxItem.Tag as DistributorInfo).ID == value)
                    {
                        item = combBoxItem;
                        break;
                    }
                }
                if (item != null)
                {
                    item.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds the distributor list whenever the country changes. Choosing 'more' first
        /// replaces that entry with a separator line followed by every known country sorted by
        /// name, resets the selection to the first entry and reopens the drop-down. The guard flag
        /// makes the handler ignore the selection changes this causes, and distributors are then
        /// loaded for whatever is now selected.
        /// </summary>
        private async void countryComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (countryComboBox_SelectionChanged_Enabled)
            {
                try 
                { 
                    // Because the flag stays false across the await below, country changes made
                    // while the distributors are loading are ignored and trigger no reload. The
                    // finally block restores it even if the load fails.
                    countryComboBox_SelectionChanged_Enabled = false;

                    var selectedItem = countryComboBox.SelectedItem as System.Windows.Controls.ComboBoxItem;
                    if (selectedItem != null && selectedItem.Tag.ToString() == "more")
                    {
                        // Removes the 'more' entry, which PopulateCountryList added last.
                        countryComboBox.Items.RemoveAt(countryComboBox.Items.Count - 1);
                        countryComboBox.Items.Add("-------------------------------");
                        foreach (var country in LicensingClientLib.CountryInfo.GetAllAvailableCountryInfos().OrderBy(c => c.CountryName))
                        {
                            countryComboBox.Items.Add(new ComboBoxItem()
                            {
                                Content = country.CountryName,
                                Tag = country
                            });
                        }
                        // Index 0 is the first country from the initial list, so picking 'more'
                        // moves the selection back to the top while the open drop-down lets the
                        // user choose from the full list.
                        countryComboBox.SelectedIndex = 0;
                        countryComboBox.IsDropDownOpen = true;
                    }

                    // Cleared before the request, so distributors for the previous country never
                    // stay listed under a new one.
                    distributorComboBox.Items.Clear();
                    selectedItem = countryComboBox.SelectedItem as System.Windows.Controls.ComboBoxItem;
                    // If the selection is not a ComboBoxItem, or its Tag is not a CountryInfo, no
                    // distributors are requested and the list stays empty.
                    var countryInfo = selectedItem != null ? selectedItem.Tag as LicensingClientLib.CountryInfo : null;

                    if (countryInfo != null)
                    {
                        try
                        {
                            using (var client = new LicensingClientLib.LicensingClient(Configuration.LicenseServerUrl))
                            {
                                var distributors = await client.GetDistributorsV2(countryInfo);

                                foreach (var distributor in distributors.OrderBy(d => d.Name))
                                {
                                    distributorComboBox.Items.Add(new ComboBoxItem()
                                    {
                                        Content = distributor.Name,
                                        Tag = distributor
                                    });
                                }

                                // Preselects the first distributor in name order.
                                distributorComboBox.SelectedIndex = 0;
                            }
                        }
                        catch (Exception ex)
                        {
                            string exceptionFullMessage = ex.Message;
                            if (ex.InnerException != null)
                            {
                                exceptionFullMessage = ex.InnerException.Message;
                            }
                            Logger.Log(LogType.LicensingError, MMStringLib.StringLib.OnlineLicensing_ErrorRetrievingDistributorList_text + " " + exceptionFullMessage);

                            MessageBox.Show(MMStringLib.StringLib.OnlineLicensing_ErrorRetrievingDistributorList_text + " " + exceptionFullMessage,
                                MMStringLib.StringLib.OnlineLicensing_ErrorRetrievingDistributorList_caption);
                            // As with a failed country load, the dialog closes with a false
                            // result.
                            this.DialogResult = false;
                        }
                    }
                }
                finally
                {
                    countryComboBox_SelectionChanged_Enabled = true;
                }
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void RegisterButton_Click(object sender, RoutedEventArgs e)
        {
            // Both flags are written on every click, so an earlier click's choice never carries
            // over. They are set even when validation fails and the dialog stays open.
            LoginButtonHit = false;
            RegisterButtonHit = true;
            if (ValidateRegistrationValues())
                this.DialogResult = true;
        }

        private void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            LoginButtonHit = true;
            RegisterButtonHit = false;
            if (ValidateLoginValues())
                this.DialogResult = true;
        }

        /// <summary>
        /// Checks the fields in order and stops at the first failure, painting only that box red.
        /// The company name needs at least three characters here, whereas registration only
        /// requires it to be non-blank.
        /// </summary>
        private bool ValidateLoginValues()
        {
            // Reset border color values
            this.companyNameTextBox.BorderBrush = defaultTextBoxBorderBrush;
            this.loginEmailTextBox.BorderBrush = defaultTextBoxBorderBrush;
            this.loginPasswordTextBox.BorderBrush = defaultTextBoxBorderBrush;

            // Test if companyName is valid
            if (companyNameTextBox.Text.Length < 3)
            {
                this.companyNameTextBox.BorderBrush = new SolidColorBrush(Colors.Red);
                return false;
            }
            // Test if email is valid
            if (!IsValidEmail(loginEmailTextBox.Text) || String.IsNullOrWhiteSpace(loginEmailTextBox.Text))
            {
                this.loginEmailTextBox.BorderBrush = new SolidColorBrush(Colors.Red);
                return false;
            }
            // Test if password is valid
            if (String.IsNullOrWhiteSpace(loginPasswordTextBox.Password))
            {
                this.loginPasswordTextBox.BorderBrush = new SolidColorBrush(Colors.Red);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Resets every border, then stops at the first failing field and marks it red. The company
        /// name is checked only for new customers.
        /// </summary>
        private bool ValidateRegistrationValues()
        {
            // Reset border color values
            this.companyNameTextBox.BorderBrush = defaultTextBoxBorderBrush;
            this.firstNameTextBox.BorderBrush = defaultTextBoxBorderBrush;
            this.lastNameTextBox.BorderBrush = defaultTextBoxBorderBrush;
            this.emailTextBox.BorderBrush = defaultTextBoxBorderBrush;
            this.passwordTextBox.BorderBrush = defaultTextBoxBorderBrush;
            this.confirmPasswordTextBox.BorderBrush = defaultTextBoxBorderBrush;

            // Test if companyName is valid
            if (!alreadyCustomer)
            {
                // Only a new customer has to type a company name; for an existing customer the box
                // is locked and prefilled.
                if (String.IsNullOrWhiteSpace(companyNameTextBox.Text))
                {
                    this.companyNameTextBox.BorderBrush = new SolidColorBrush(Colors.Red);
                    return false;
                }
            }

            // Test if firstName is valid
            if (String.IsNullOrWhiteSpace(firstNameTextBox.Text))
            {
                this.firstNameTextBox.BorderBrush = new SolidColorBrush(Colors.Red);
                return false;
            }
            // Test if lastName is valid
            if (String.IsNullOrWhiteSpace(lastNameTextBox.Text))
            {
                this.lastNameTextBox.BorderBrush = new SolidColorBrush(Colors.Red);
                return false;
            }
            // Test if email is valid
            if (!IsValidEmail(emailTextBox.Text) || String.IsNullOrWhiteSpace(emailTextBox.Text))
            {
                this.emailTextBox.BorderBrush = new SolidColorBrush(Colors.Red);
                return false;
            }

            // Example: "abc" and "abd" fail on the mismatch. Both password boxes are marked, since
            // either one could be the wrong one.
            if (String.IsNullOrWhiteSpace(passwordTextBox.Password) || String.IsNullOrWhiteSpace(confirmPasswordTextBox.Password) || passwordTextBox.Password != confirmPasswordTextBox.Password)
            {
                this.passwordTextBox.BorderBrush = new SolidColorBrush(Colors.Red);
                this.confirmPasswordTextBox.BorderBrush = new SolidColorBrush(Colors.Red);
                return false;
            }

            return true;
        }

        private bool IsValidEmail(string email)
        {
            try { return new System.Net.Mail.MailAddress(email).Address == email; }
            catch { return false; }
        }

        /// <summary>
        /// Pressing Return in the login password box behaves like clicking the login button,
        /// including the validation and closing on success.
        /// </summary>
        private void loginPasswordTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                LoginButton_Click(sender, e);
            }
        }
    }
}
