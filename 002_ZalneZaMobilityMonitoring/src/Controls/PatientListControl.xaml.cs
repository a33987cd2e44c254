using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Commands;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Controls
{
    public partial class PatientListControl : UserControl
    {
        /// <summary>
        /// The flag is static, so the checkbox handlers are hooked up once for all instances of
        /// this control, not once per instance.
        /// </summary>
        private static bool isInitialized = false;

        private DataLayer _dal;

        /// <summary>
        /// Below this count on the first call, the old filter and then the empty filter are
        /// switched on automatically.
        /// </summary>
        private readonly int INITIAL_NUMBER_OF_PATIENTS_MARGIN_TO_EXPAND_FILTER = 8;

        public PatientListControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!isInitialized)
            {
                this.showActivePatientsCheckBox.Click += new RoutedEventHandler(this.patientFilter_CheckedChanged);
                this.showOldPatientsCheckBox.Click += new RoutedEventHandler(this.patientFilter_CheckedChanged);
                this.showInactivePatientsCheckBox.Click += new RoutedEventHandler(this.patientFilter_CheckedChanged);
                this.showEmptyPatientsCheckBox.Click += new RoutedEventHandler(this.patientFilter_CheckedChanged);

                isInitialized = true;
            }
        }

        /// <summary>
        /// Builds the list from the four checkboxes. Each checked box adds its own query result.
        /// Sample patients come only when includeSamples is true and "old" is checked.
        /// </summary>
        protected List<Patient> GetPatientsBasedOnFilter(bool includeSamples)
        {
            List<Patient> patients = new List<Patient>();
            // If both the active and old boxes are unchecked, patients with data are not queried
            // at all.
            if (showActivePatientsCheckBox.IsChecked.Value ||
                showOldPatientsCheckBox.IsChecked.Value)
            {
                DateTime startTime = System.DateTime.MinValue;
                DateTime endTime = System.DateTime.MaxValue;
                if (!this.showActivePatientsCheckBox.IsChecked.Value)
                {
                    // With "active" unchecked, the window ends DaysThatMakeDataOld days ago, so
                    // only patients whose data is older than that are returned. With 30 days, data
                    // from 40 days ago passes and data from 10 days ago does not.
                    endTime = DateTime.UtcNow.Subtract(new TimeSpan(Configuration.DaysThatMakeDataOld, 0, 0, 0));
                }
                if (!this.showOldPatientsCheckBox.IsChecked.Value)
                {
                    // With "old" unchecked, the window starts DaysThatMakeDataOld days ago, so
                    // only patients with data inside that many days are returned. With both boxes
                    // checked, the window is MinValue to MaxValue and covers every patient with
                    // data.
                    startTime = DateTime.UtcNow.Subtract(new TimeSpan(Configuration.DaysThatMakeDataOld, 0, 0, 0));
                }
                patients.AddRange(_dal.GetPatientsWithDataAndNotDischargedAccessableByUserDepartments(
                        Configuration.CurrentlyLoggedInUserId,
                        startTime,
                        endTime
                        ).ToList());
            }
            if (this.showEmptyPatientsCheckBox.IsChecked.Value)
            {
                patients.AddRange(_dal.GetPatientsWithoutDataButNotDischargedAccessableByUserDepartments(
                        Configuration.CurrentlyLoggedInUserId)
                        );
            }
            if (showInactivePatientsCheckBox.IsChecked.Value)
            {
                patients.AddRange(_dal.GetPatientsDischargedAccessableByUserDepartments(
                        Configuration.CurrentlyLoggedInUserId)
                        );
            }
            // Order
            patients = patients.OrderBy(p => p.Lastname).ToList();

            // Add Samples at the END of the list if the  Old Patients Chekbox ist checked
            if (includeSamples && showOldPatientsCheckBox.IsChecked.Value)
            {
                // Samples are added after the sort, so they stay at the end of the list and are
                // not mixed in among the lastnames.
                patients.AddRange(_dal.GetSamplePatients(Configuration.CurrentlyLoggedInUserId));
            }
            return patients;
        }

        public void DisplayPatients(bool initialCall = false)
        {
            // Created on the first call, not in Loaded: the list is filled while its tab is not yet
            // shown, and after the installation may have set the connection string.
            if (_dal == null)
                _dal = new DataLayer();
            // StoreWins reloads patients from the database, so changes made elsewhere show up
            // before the filter queries run.
            _dal.DataEntities.Refresh(RefreshMode.StoreWins, _dal.DataEntities.Patients);

            MonitoringFileListControl.ReInitializeViews();

            List<Patient> patients = GetPatientsBasedOnFilter(true);

            // Make It more User FRIENDLY!! :-)
            if (initialCall &&
               patients.Count < INITIAL_NUMBER_OF_PATIENTS_MARGIN_TO_EXPAND_FILTER)
            {
                // Then there are not so many Patients with data who are allowed to see
                // But maybe these old ones are not really wanted to see anymore
                // so we take a look at the old ones too, and expand the Filter automatically
                // for a better impression in the first place, if the user really wants to filter
                // we don't stop him
                if (!this.showOldPatientsCheckBox.IsChecked.Value)
                {
                    // Setting IsChecked in code does not raise Click, so this does not re-enter
                    // DisplayPatients through patientFilter_CheckedChanged.
                    this.showOldPatientsCheckBox.IsChecked = true;
                    // Get them and display them additionally
                    DateTime endTime = DateTime.UtcNow;
                    endTime = endTime.Subtract(new TimeSpan(Configuration.DaysThatMakeDataOld, 0, 0, 0));

                    // Only old patients are fetched here, from MinValue to now minus
                    // DaysThatMakeDataOld. Active ones are already in the list from the first
                    // query.
                    patients.AddRange(_dal.GetPatientsWithDataAndNotDischargedAccessableByUserDepartments(
                        Configuration.CurrentlyLoggedInUserId,
                        DateTime.MinValue,
                        endTime
                        ).ToList());
                    // Add our samples then too
                    patients.AddRange(_dal.GetSamplePatients(Configuration.CurrentlyLoggedInUserId));
                }
            }

            // Again to get the Empty ones too 
            if (initialCall &&
               patients.Count < INITIAL_NUMBER_OF_PATIENTS_MARGIN_TO_EXPAND_FILTER)
            {
                // Then there are not so many Patients with data who are allowed to see
                // which means there are probably only new devices rigth now
                // so we take a look at the patients without data,
                // and expand the Filter automatically
                // for a better impression form the first place, if the user really wants to filter
                // we don't stop him
                if (!this.showEmptyPatientsCheckBox.IsChecked.Value)
                {
                    // The second check uses the count that already includes the old patients and
                    // samples. If 5 patients show at first and 4 old ones are added, the count is
                    // 9, and empty patients are not added.
                    this.showEmptyPatientsCheckBox.IsChecked = true;

                    patients.AddRange(_dal.GetPatientsWithoutDataButNotDischargedAccessableByUserDepartments(
                        Configuration.CurrentlyLoggedInUserId)
                        );
                }
            }


            this.PatienItemsControl.ItemsSource = patients;
        }

        public void RenewAfterCultureChanged()
        {
            this.newPatientImageButton.Text = StringLib.newInhabitantButtonText;
            this.newPatientImageButton.ToolTip = StringLib.newInhabitantButtonToolTip;
            this.importDataImageButton.Text = StringLib.importDataButtonText;
            this.importDataImageButton.ToolTip = StringLib.importDataButtonToolTip;
            // Display 
            this.searchPatienTextBlock.Text = StringLib.PatientListControl_SearchPatien;
            this.patientDisplayFilterTextBlock.Text = StringLib.PatientListControl_PatientFilterText;
            // tool tip
            this.refreshImageButton.ToolTip = StringLib.PatientListControl_refresh_tooltip;
        }

        private void PatientSearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            string searchParameter = this.PatientSearchTextBox.Text;
            if (String.IsNullOrEmpty(searchParameter))
            {
                this.PatienItemsControl.ItemsSource = GetPatientsBasedOnFilter(true);
            }
            else
            {
                // A patient matches if the search text is a case-insensitive prefix of the whole
                // first or last name, or of its second, third or fourth part when the name is
                // split at spaces or at hyphens. "Anna-Lena Maria" matches "Le" (hyphen part) and
                // "Ma" (space part). A fifth part is never searched.
                IEnumerable<Patient> filteredPatients =
                    from c in GetPatientsBasedOnFilter(true) 
                    where

                    (c.Firstname.StartsWith(searchParameter, StringComparison.OrdinalIgnoreCase)) ||
                    (c.Firstname.Split(" ".ToArray()).Count() > 1 && c.Firstname.Split(" ".ToArray())[1].StartsWith(searchParameter, StringComparison.OrdinalIgnoreCase)) ||
                    (c.Firstname.Split("-".ToArray()).Count() > 1 && c.Firstname.Split("-".ToArray())[1].StartsWith(searchParameter, StringComparison.OrdinalIgnoreCase)) ||
                    (c.Firstname.Split(" ".ToArray()).Count() > 2 && c.Firstname.Split(" ".ToArray())[2].StartsWith(searchParameter, StringComparison.OrdinalIgnoreCase)) ||
                    (c.Firstname.Split("-".ToArray()).Count() > 2 && c.Firstname.Split("-".ToArray())[2].StartsWith(searchParameter, StringComparison.OrdinalIgnoreCase)) ||
                    (c.Firstname.Split(" ".ToArray()).Count() > 3 && c.Firstname.Split(" ".ToArray())[3].StartsWith(searchParameter, StringComparison.OrdinalIgnoreCase)) ||
                    (c.Firstname.Split("-".ToArray()).Count() > 3 && c.Firstname.Split("-".ToArray())[3].StartsWith(searchParameter, StringComparison.OrdinalIgnoreCase)) ||
                    (c.Lastname.StartsWith(searchParameter, StringComparison.OrdinalIgnoreCase)) ||
                    (c.Lastname.Split(" ".ToArray()).Count() > 1 && c.Lastname.Split(" ".ToArray())[1].StartsWith(searchParameter, StringComparison.OrdinalIgnoreCase)) ||
                    (c.Lastname.Split("-".ToArray()).Count() > 1 && c.Lastname.Split("-".ToArray())[1].StartsWith(searchParameter, StringComparison.OrdinalIgnoreCase)) ||
                    (c.Lastname.Split(" ".ToArray()).Count() > 2 && c.Lastname.Split(" ".ToArray())[2].StartsWith(searchParameter, StringComparison.OrdinalIgnoreCase)) ||
                    (c.Lastname.Split("-".ToArray()).Count() > 2 && c.Lastname.Split("-".ToArray())[2].StartsWith(searchParameter, StringComparison.OrdinalIgnoreCase)) ||
                    (c.Lastname.Split(" ".ToArray()).Count() > 3 && c.Lastname.Split(" ".ToArray())[3].StartsWith(searchParameter, StringComparison.OrdinalIgnoreCase)) ||
                    (c.Lastname.Split("-".ToArray()).Count() > 3 && c.Lastname.Split("-".ToArray())[3].StartsWith(searchParameter, StringComparison.OrdinalIgnoreCase))

                    select c;
                // The query is deferred, so the database queries and the filter run when the
                // ItemsControl enumerates it.
                this.PatienItemsControl.ItemsSource = filteredPatients;
            }
        }

        private void patientGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a left double-click opens the files. Single clicks and other buttons are
            // ignored.
            if (e.ChangedButton == MouseButton.Left &&
                e.ClickCount == 2)
            {
                var grid = sender as Grid;
                // Tag is bound to the patient Id in the item template, so it holds a Guid.
                var patientId = (Guid)grid.Tag;

                MonitoringFileListControl monitoringFileListControl = MonitoringFileListControl.GetControl(
                    patientId
                    );
                AppCommands.ManageMonitoringFileListVisibilityCommand.Execute(monitoringFileListControl);
            }
        }

        private void refreshImageButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.PatientSearchTextBox.Text == String.Empty)
            {
                this.DisplayPatients(false);
            }
            else
            {
                // Actually clearing it will triger the DisplayPatientsMethode anyway
                this.PatientSearchTextBox.Text = String.Empty;
            }
        }

        /// <summary>
        /// Any checkbox from the Patientfilter has been toggled so we have to renew
        /// the list:
        /// </summary>
        private void patientFilter_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // The wait cursor covers the reload. Setting it back to null restores the normal
            // cursor.
            Mouse.OverrideCursor = Cursors.Wait;
            this.DisplayPatients(false);
            Mouse.OverrideCursor = null;
        }

    }
}
