/*
 * A WPF dialog that moves a set of monitoring files to another patient. The constructor stores the
 * files and a shared collection of file containers, sizes itself to the main window and fills a
 * patient dropdown. In that dropdown a patient is enabled only if it differs from the first file's
 * patient and every file's time range can still be imported for it. Choosing the leading
 * placeholder entry opens a patient creation dialog and refills the list with the new patient
 * selected. Saving runs the reassign command, takes the files out of their container in the shared
 * collection and refreshes the file list views for both the new and the old patient.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ZalneZa.MobilityMonitoring.Commands.Logical;
using ZalneZa.MobilityMonitoring.MonitoringFileImport;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Controls
{
    using static ZalneZa.MobilityMonitoring.Commands.AppCommands;

    /// <summary>
    /// Interaction logic for ReAssignMonitoringFileWindow.xaml
    /// </summary>
    public partial class ReAssignMonitoringFileWindow : Window
    {
        #region constructor and local vars

        /// <summary>
        /// Files being reassigned; the first entry's PatientId is treated as the current owner of
        /// all of them.
        /// </summary>
        MonitoringFile[] monitoringFiles = null;

        /// <summary>
        /// Shared container collection; saving removes the moved files from it.
        /// </summary>
        ObservableCollection<MonitoringFileContainer> model = null;

        public ReAssignMonitoringFileWindow()
        {
        }

        public ReAssignMonitoringFileWindow(MonitoringFile[] monitoringFiles, ObservableCollection<MonitoringFileContainer> model)
        {
            InitializeComponent();

            this.Owner = Configuration.MainWindow;

            this.model = model;
            this.monitoringFiles = monitoringFiles;

            SetWindowHight();
            // Guid.Empty means no preselection, so FillDropDown picks the first enabled real
            // patient itself.
            FillDropDown(Guid.Empty);
        }

        #endregion

        /// <summary>
        /// sets the hight and width of the different controls correctly
        /// </summary>
        private void SetWindowHight()
        {
            Height = Configuration.MainWindow.ActualHeight;
            Width = Configuration.MainWindow.ActualWidth;
        }

        /// <summary>
        /// determines if the configured patient has already monitoring data in the timerange in which the monitoring file was recorderd
        /// </summary>
        /// <param name="patientId">the id of the patient for which the verification should be performed</param>
        /// <returns>true, if all monitoring data of all monitoring files is still avalileable, else false</returns>
        private bool CanAllDataRangesBeImported(Guid patientId)
        {
            // An empty file array skips the loop and returns true.
            foreach (MonitoringFile monitoringFile in this.monitoringFiles)
            {
                // If the exact range is rejected, the check is repeated with the end moved one
                // minute later; only when both calls reject a file does the method stop and return
                // false.
                if (!MonitoringFilesImporter.CanDataRangeBeImported(patientId, monitoringFile.MonitoringStartedAt, monitoringFile.MonitoringEndedAt, false))
                {
                    if (!MonitoringFilesImporter.CanDataRangeBeImported(patientId, monitoringFile.MonitoringStartedAt, monitoringFile.MonitoringEndedAt.AddMinutes(1), false))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        #region fill dropdown

        /// <summary>
        /// fills the dropdown and selects the given value, if guid is not Guid.Empty
        /// </summary>
        /// <param name="selectedGuid">the guid of the value to select</param>
        private void FillDropDown(Guid selectedGuid)
        {
            // The flag is off while the list is rebuilt, so setting ItemsSource and the selection
            // does not reach the selection handler, which would otherwise open patient creation
            // for the placeholder.
            recognize_patientsComboBox_SelectionChanged = false;

            List<ComboBoxPatient> items = new List<ComboBoxPatient>();
            using (DataLayer dbLayer = new DataLayer())
            {
                foreach (Patient p in dbLayer.GetPatientsAccessableByUserDepartments(Configuration.CurrentlyLoggedInUserId))
                {
                    // This runs the range check for every file for each patient, so the cost grows
                    // with patients times files.
                    items.Add(new ComboBoxPatient() { IsEnabled = (p.PatientId != this.monitoringFiles[0].PatientId) && CanAllDataRangesBeImported(p.PatientId), Patient = p });
                }
            }
            // Placeholder at index 0 carries Guid.Empty and a localized label; it stays enabled so
            // selecting it can start patient creation.
            items.Insert(0, new ComboBoxPatient() { IsEnabled = true, Patient = new Patient { Firstname = StringLib.ImportMonitoringFilesWindowComboBoxNewUserItem, PatientId = Guid.Empty } });
            patientsComboBox.ItemsSource = items;

            // Save is enabled only if at least one real patient is enabled; the placeholder never
            // counts.
            if (items.Where(c => c.IsEnabled).Any(c => c.PatientId != Guid.Empty)) {
                saveButton.IsEnabled = true;
            }
            else {
                saveButton.IsEnabled = false;
            }

            if (selectedGuid == Guid.Empty)
            {
                if (saveButton.IsEnabled)
                {
                    patientsComboBox.SelectedValue = items.Where(c => c.IsEnabled).Where(c => c.PatientId != Guid.Empty).First().PatientId;
                }
                else
                {
                    // With no enabled patient, index 1 (the first real patient, though disabled)
                    // is shown rather than the placeholder.
                    patientsComboBox.SelectedIndex = 1;
                }
            }
            else
            {
                // Used after creating a patient so the new entry is the one selected.
                patientsComboBox.SelectedValue = selectedGuid;
            }

            recognize_patientsComboBox_SelectionChanged = true;
        }

        /// <summary>
        /// Set to false around programmatic selection changes so the handler ignores them.
        /// </summary>
        private bool recognize_patientsComboBox_SelectionChanged = true;

        private void patientsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!recognize_patientsComboBox_SelectionChanged) { return; }

            // A disabled entry is rejected by reselecting the previously selected item from
            // RemovedItems; the flag keeps that revert from re-entering this handler, and the
            // check below then sees the restored value.
            if(!((ComboBoxPatient)(patientsComboBox.SelectedItem)).IsEnabled)
            {
                recognize_patientsComboBox_SelectionChanged = false;
                patientsComboBox.SelectedItem = e.RemovedItems[0];
                recognize_patientsComboBox_SelectionChanged = true;
            }

            // Guid.Empty marks the placeholder, which means the user wants a new patient.
            if ((Guid)patientsComboBox.SelectedValue == Guid.Empty)
            {
                Patient newPatient = AddNewPatien();

                if (newPatient != null)
                {
                    // Rebuilding the list makes the new patient appear, computes its enabled state
                    // and selects it.
                    FillDropDown(newPatient.PatientId);
                }
                else
                {
                    // If patient creation is cancelled, the previous selection is restored. The
                    // flag is toggled so that restoring it is not handled as a new selection.
                    recognize_patientsComboBox_SelectionChanged = false;
                    // If nothing was selected before, the selection is cleared instead.
                    patientsComboBox.SelectedItem = e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null;
                    recognize_patientsComboBox_SelectionChanged = true;
                }
            }
        } 

        #region helper classes

        /// <summary>
        /// Wraps a patient for the dropdown, exposing its fields for binding plus an enabled state;
        /// the Patient itself can only be set from outside.
        /// </summary>
        public class ComboBoxPatient
        {
            public bool IsEnabled { get; set; }

            public Patient Patient { private get; set; }

            public Guid PatientId
            {
                get
                {
                    return this.Patient.PatientId;
                }
            }

            public string Firstname
            {
                get
                {
                    return this.Patient.Firstname;
                }
            }

            public string Lastname
            {
                get
                {
                    return this.Patient.Lastname;
                }
            }

            public string PatientNumber
            {
                get
                {
                    return this.Patient.PatientNumber;
                }
            }
        }

        #endregion
        #endregion

        #region item click

        /// <summary>
        /// Shows the patient dialog modally over this window; on confirmation the patient list is
        /// refreshed and the created patient returned, otherwise null.
        /// </summary>
        private Patient AddNewPatien()
        {
            ManagePatientWindow win = new ManagePatientWindow();
            win.Owner = this;
            win.Initialize();

            if (win.ShowDialog().Value)
            {
                Configuration.PatientListControl.DisplayPatients(false);

                return win.Patient;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// handles the click event of the cancel button
        /// sets the dialog result to false
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        /// <param name="e">the eventargs</param>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// handles the click event of the save button
        /// re assigns the selected files
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        /// <param name="e">the eventargs</param>
        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            // SelectedValue is the PatientId of the chosen item.
            ReAssignMonitoringFileCommandParameter parameter = new ReAssignMonitoringFileCommandParameter { MonitoringFiles = this.monitoringFiles, PatientId = (Guid)patientsComboBox.SelectedValue };
            // The old owner is read before the command runs so its views can be refreshed
            // afterwards.
            Guid oldPatientId = parameter.MonitoringFiles[0].PatientId.Value;

            ReAssignMonitoringFileCommand.Execute(parameter);

            // The container is found through the first file only, and all files are then removed
            // from that one container.
            MonitoringFileContainer container = this.model
                .Where(c => c.Files.Where(d => d.MonitoringFileId == this.monitoringFiles.First().MonitoringFileId).Any())
                .First();

            foreach (MonitoringFile file in this.monitoringFiles)
            {
                container.Files.Remove(file);
            }
            // A container left without files is dropped from the shared collection.
            if (container.Files.Count == 0) this.model.Remove(container);

            foreach (MonitoringFile file in this.monitoringFiles)
            {
                // Each moved file is refreshed under its new patient, then the bindings of both
                // patients are updated.
                MonitoringFileListControl.UpdateView(parameter.PatientId, file);
            }
            MonitoringFileListControl.UpdateBindings(parameter.PatientId);
            MonitoringFileListControl.UpdateBindings(oldPatientId);

            // Setting DialogResult closes the dialog and reports success to the caller.
            this.DialogResult = true;
        }

        #endregion
    }
}
