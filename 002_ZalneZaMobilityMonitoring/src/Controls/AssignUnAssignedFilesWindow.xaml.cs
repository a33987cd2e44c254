/*
 * Drives a two-step dialog for assigning unassigned monitoring files to patients. The user first
 * picks a device that has unassigned files, then works in a tree of device, patient-group and file
 * entries where each group and file has a patient combo box and a delete button. The tree's
 * ItemsSource, held as an ObservableCollection, is the shared state. The combo, delete and assign
 * handlers all read or edit it, and each calls ReEvaluateImportButtonClickability to update the
 * Next and Assign buttons. The recognise_* flags are switched off while code changes selections
 * itself, so the matching handlers return at once instead of re-entering.
 */
using ZalneZa.MobilityMonitoring.MonitoringFileImport;
using ZalneZa.MobilityMonitoring.UnassignedFiles;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZalneZa.MobilityMonitoring.MMStringLib;
using MessageBox = System.Windows.MessageBox;
using ZalneZa.MobilityMonitoring.Commands.Logical;
using ZalneZa.MobilityMonitoring.Controls;
using System.Collections.ObjectModel;

namespace ZalneZa.MobilityMonitoring.Controls
{
    using static ZalneZa.MobilityMonitoring.Commands.AppCommands;

    /// <summary>
    /// Interaction logic for AssignUnAssignedFilesWindow.xaml
    /// </summary>
    public partial class AssignUnAssignedFilesWindow
    {
        /// <summary>
        /// Supplies the device list for the first step and the file tree for the second. Its static
        /// update methods are called after every patient change.
        /// </summary>
        private UnassignedFilesManager unassignedFilesManager = new UnassignedFilesManager();

        /// <summary>
        /// Set once any file is deleted. From then on the Assign button can be enabled even when no
        /// file has a real patient chosen.
        /// </summary>
        private bool someFilesDeleted = false;
        /// <summary>
        /// DeviceId of the device picked in the first step. It stays null until a device is
        /// selected, and initAssignment uses it to load the tree.
        /// </summary>
        private string selectedDevice = null;

        /// <summary>
        /// Re-entrancy guards for the two combo-box handlers. While one is false, that handler
        /// returns at once, so selections set from code (reverts, cascades from group to files) are
        /// not treated as user choices.
        /// </summary>
        private bool recognise_PatientComboBoxSub_SelectionChanged_Event = true;
        private bool recognise_PatientComboBoxTop_SelectionChanged_Event = true;

        /// <summary>
        /// Guards used only by the two GotFocus handlers, where each one suppresses the other while
        /// it runs.
        /// </summary>
        private bool recognise_CheckBoxTop_CheckedChanged_Event = true;
        private bool recognise_CheckBoxSub_CheckedChanged_Event = true;

        public AssignUnAssignedFilesWindow()
        {
            // The window is sized to the main window's current actual size, so
            // Configuration.MainWindow must already be shown when this runs.
            InitializeComponent();

            // owner is set here to have one single place to maintain owner behaviour (needed for box modality)
            Owner = Configuration.MainWindow;

            PreDefinitionsComboBoxHelper.Instance = null; // ensure clean computation below
            SetWindowHight();

            // These static helper options add the question-mark and different-patients entries to
            // the patient combo boxes. Later code depends on those entries existing, for example
            // when it picks the different-patients entry by id.
            PreDefinitionsComboBoxHelper.AddQuestionMarks = true;
            PreDefinitionsComboBoxHelper.AddDiffrentsPatientSign = true;

            // Fills the first-step device combo. The Next button stays disabled until a selection
            // sets selectedDevice.
            ObservableCollection<MonitoringDevicePreDefinition> devices = unassignedFilesManager.GetDevicesWithUnassignedFiles();
            MonitoringDevices.ItemsSource = devices;
            MonitoringDevices.SelectionChanged += OnMonitoringDeviceChanged;

            // No tree has been loaded yet, so this call disables both the Next and Assign buttons.
            ReEvaluateImportButtonClickability();
            
        }

        /// <summary>
        /// Records the chosen device's DeviceId for the next step. The tree is loaded only when
        /// Next is clicked, not here.
        /// </summary>
        private void OnMonitoringDeviceChanged(object sender, SelectionChangedEventArgs e)
        {
            MonitoringDevicePreDefinition device = (sender as ComboBox).SelectedItem as MonitoringDevicePreDefinition;
            selectedDevice = device.DeviceId;

            ReEvaluateImportButtonClickability();
        }

        /// <summary>
        /// Loads this device's predefinitions sorted by DeviceIdLastPart and copies them into an
        /// ObservableCollection. The delete handlers and ReEvaluateImportButtonClickability cast
        /// ItemsSource to that type, and removing a device from it updates the tree.
        /// </summary>
        private void initAssignment()
        {
            var monitoringDevicePatientPreDefinitions = unassignedFilesManager.GetUnassignedFilesPreDefinitions(selectedDevice).OrderBy(d => d.DeviceIdLastPart);
            var expandCollapseList = new ObservableCollection<MonitoringDevicePreDefinition>();
            foreach (var item in monitoringDevicePatientPreDefinitions)
            {
                expandCollapseList.Add(item);
            }
            this.monitoringFilesTreeView.ItemsSource = expandCollapseList;
        }

        /// <summary>
        /// Matches the window's height and width to the main window's ActualHeight and ActualWidth.
        /// </summary>
        private void SetWindowHight()
        {
            this.Height = Configuration.MainWindow.ActualHeight;
            this.Width = Configuration.MainWindow.ActualWidth;
        }

        /// <summary>
        /// Next is enabled whenever a device id is set. Assign is enabled only when three things
        /// hold: the tree is loaded, every file with a chosen patient allows assignment, and either
        /// a file was deleted or at least one file has a real patient.
        /// </summary>
        private void ReEvaluateImportButtonClickability()
        {
            if (string.IsNullOrEmpty(selectedDevice))
                DeviceNextButton.IsEnabled = false;
            else
                DeviceNextButton.IsEnabled = true;

            // ItemsSource is null until Next is clicked, so before that the code skips to the end
            // and Assign stays disabled.
            var monitoringDevices = monitoringFilesTreeView.ItemsSource as ObservableCollection<MonitoringDevicePreDefinition>;
            if (monitoringDevices != null)
            {
                // Refreshes the static list of all device predefinitions so it mirrors the current
                // tree.
                MonitoringDevicePreDefinition.AllMonitoringDevicePreDefinitions.Clear();
                MonitoringDevicePreDefinition.AllMonitoringDevicePreDefinitions.AddRange(monitoringDevices);

                List<MonitoringFilePreDefinition> filesWithChosenPatient = new List<MonitoringFilePreDefinition>();

                foreach (var monitoringDevice in monitoringDevices)
                {
                    foreach (var monitoringDevicePatientPreDefinition in monitoringDevice.MonitoringDevicePatientPreDefinitions)
                    {
                        // Files whose patient is the question-mark placeholder are left out, so
                        // undecided files never block assignment.
                        foreach (var monitoringFilePreDefinition in monitoringDevicePatientPreDefinition.MonitoringFilePreDefinitions.Where(c => c.PredefinedPatient.PatientId != PreDefinitionsComboBoxHelper.QuestionMarkId))
                        {
                            filesWithChosenPatient.Add(monitoringFilePreDefinition);
                        }
                    }
                }

                // True when no chosen file has AssignmentPossible false, which also makes it true
                // for an empty list. For example, one file set to patient A with
                // AssignmentPossible false disables Assign, whatever the other files hold.
                bool aggigmentPossible = !filesWithChosenPatient.Where(c => !c.AssignmentPossible).Any();
                if (!aggigmentPossible)
                {
                    AssignButton.IsEnabled = false;
                    return;
                }

                // After a deletion the command may still be useful, so Assign is enabled without
                // requiring a chosen patient.
                if (someFilesDeleted)
                {
                    AssignButton.IsEnabled = true;
                    return;
                }

                foreach (var monitoringDevicePreDefinition in monitoringDevices)
                {
                    foreach (var monitoringDevicePatientPreDefinition in monitoringDevicePreDefinition.MonitoringDevicePatientPreDefinitions)
                    {
                        foreach (var monitoringFilePreDefinition in monitoringDevicePatientPreDefinition.MonitoringFilePreDefinitions)
                        {
                            // A real patient means not null, not Guid.Empty (the add-new entry)
                            // and not the question-mark placeholder. The first such file enables
                            // Assign.
                            if (monitoringFilePreDefinition.PredefinedPatient != null && monitoringFilePreDefinition.PredefinedPatient.PatientId != Guid.Empty
                                && monitoringFilePreDefinition.PredefinedPatient.PatientId != PreDefinitionsComboBoxHelper.QuestionMarkId)
                            {
                                AssignButton.IsEnabled = true;
                                return;
                            }
                        }
                    }
                }
            }

            AssignButton.IsEnabled = false;
        } //ReEvaluateImportButtonClickability-Method

        /// <summary>
        /// Handles a patient choice for a single file. The selected Guid picks the case: Guid.Empty
        /// opens the new-patient dialog, the question-mark id makes a placeholder, the
        /// different-patients id is refused, and any other id is loaded from the database.
        /// </summary>
        private void PatientComboBoxSub_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!recognise_PatientComboBoxSub_SelectionChanged_Event) return;

            try
            {
                // Switched off for the whole handler, so the reverting selection changes below do
                // not call this handler again. The finally block switches it back on.
                recognise_PatientComboBoxSub_SelectionChanged_Event = false;
                var comboBox = sender as ComboBox;
                var monitoringFilePreDefinition = comboBox.Tag as MonitoringFilePreDefinition;

                Patient patient = null;

                // A null SelectedValue happens when the selection is cleared, including by the
                // revert below. The finally block still runs in that case.
                if (comboBox.SelectedValue == null)
                    return;

                if ((Guid)comboBox.SelectedValue == Guid.Empty)
                {
                    // A null result means the dialog was cancelled, and the combo then falls
                    // through to the revert branch.
                    patient = AddNewPatient();
                    if (patient != null)
                    {
                        PreDefinitionsComboBoxHelper.Instance = null;
                        recognise_PatientComboBoxSub_SelectionChanged_Event = false;
                        UnassignedFilesManager.UpdateActivePatientsData();
                        recognise_PatientComboBoxSub_SelectionChanged_Event = true;
                    }
                }
                else if ((Guid)comboBox.SelectedValue == PreDefinitionsComboBoxHelper.QuestionMarkId)
                {
                    // This placeholder is built in memory only. Its id marks the file as
                    // undecided, and it is never read from the database.
                    patient = new Patient() { Firstname = "?", PatientId = PreDefinitionsComboBoxHelper.QuestionMarkId };
                }
                else if ((Guid)comboBox.SelectedValue == PreDefinitionsComboBoxHelper.DiffrentPatientSignId)
                {
                    // A single file cannot hold the different-patients entry, so this case reverts
                    // the selection.
                    patient = null;
                }
                else
                {
                    using (var dataLayer = new DataLayer())
                    {
                        patient = dataLayer.GetPatientByPatientId((Guid)comboBox.SelectedValue);
                    }
                }
                if (patient != null)
                {
                    PreDefinitionsComboBoxHelper.Instance = null;
                    monitoringFilePreDefinition.PredefinedPatient = patient;
                    // After the file changes, the group header's patient is recomputed from all of
                    // its files.
                    ManageMonitoringDevicePatientPreDefinitionPredefinedPatientVisability(monitoringFilePreDefinition.Parent);
                }
                else
                {
                    // Restores the previous item when one was replaced and the list has more than
                    // one entry; otherwise the selection is cleared. For example, a choice of A
                    // followed by a cancelled add-new goes back to A.
                    if (comboBox.Items.Count > 1 && e.RemovedItems.Count > 0)
                    {
                        comboBox.SelectedItem = e.RemovedItems[0];
                    }
                    else
                    {
                        comboBox.SelectedIndex = -1;
                    }
                }

            }
            finally
            {
                recognise_PatientComboBoxSub_SelectionChanged_Event = true;

                // Runs on every path, including the early return for a null value, so the button
                // state and the shared patient data stay current.
                ReEvaluateImportButtonClickability();
                UnassignedFilesManager.UpdatePredefinedPatientsData();
            }
        }

        /// <summary>
        /// Handles a patient choice for a whole patient group. The Guid cases are the same as for a
        /// single file, but an accepted patient is copied to the group and to every file in it.
        /// </summary>
        private void PatientComboBoxTop_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!recognise_PatientComboBoxTop_SelectionChanged_Event) 
                return;

            try
            {
                recognise_PatientComboBoxTop_SelectionChanged_Event = false;
                var comboBox = sender as ComboBox;
                var monitoringDevicePatientPreDefinition = comboBox.Tag as MonitoringDevicePatientPreDefinition;

                Patient patient = null;

                if (comboBox.SelectedValue == null)
                    return;

                if ((Guid)comboBox.SelectedValue == Guid.Empty)
                {
                    patient = AddNewPatient();
                    if (patient != null)
                    {
                        PreDefinitionsComboBoxHelper.Instance = null;
                        recognise_PatientComboBoxSub_SelectionChanged_Event = false;
                        UnassignedFilesManager.UpdateActivePatientsData();
                        recognise_PatientComboBoxSub_SelectionChanged_Event = true;
                    }
                }
                else if ((Guid)comboBox.SelectedValue == PreDefinitionsComboBoxHelper.QuestionMarkId)
                {
                    patient = new Patient() { Firstname = "?", PatientId = PreDefinitionsComboBoxHelper.QuestionMarkId };
                }
                else if ((Guid)comboBox.SelectedValue == PreDefinitionsComboBoxHelper.DiffrentPatientSignId)
                {
                    patient = null;
                }
                else
                {
                    using (var dataLayer = new DataLayer())
                    {
                        patient = dataLayer.GetPatientByPatientId((Guid)comboBox.SelectedValue);
                    }
                }
                if (patient != null)
                {
                    PreDefinitionsComboBoxHelper.Instance = null;
                    monitoringDevicePatientPreDefinition.PredefinedPatient = patient;

                    // File combo boxes can react to the bindings changing below. Their handler is
                    // muted so the cascade is not treated as separate user choices.
                    recognise_PatientComboBoxSub_SelectionChanged_Event = false;

                    foreach (var monitoringFilePreDefinition in monitoringDevicePatientPreDefinition.MonitoringFilePreDefinitions)
                    {
                        monitoringFilePreDefinition.PredefinedPatient = patient;
                    }
                    recognise_PatientComboBoxSub_SelectionChanged_Event = true;
                }
                else
                {
                    // Reverts the group combo in the same way as the file combo: back to the
                    // replaced item when possible, otherwise to no selection.
                    if (comboBox.Items.Count > 1 && e.RemovedItems.Count > 0)
                    {
                        comboBox.SelectedItem = e.RemovedItems[0];
                    }
                    else
                    {
                        comboBox.SelectedIndex = -1;
                    }
                }
            }
            finally
            {
                // Re-arms this handler, then refreshes the button state and the shared patient
                // data on every exit path.
                recognise_PatientComboBoxTop_SelectionChanged_Event = true;
                ReEvaluateImportButtonClickability();
                UnassignedFilesManager.UpdatePredefinedPatientsData();
            }
        }

        private void PatientComboBoxTop_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!recognise_CheckBoxTop_CheckedChanged_Event) return;
            
            recognise_CheckBoxSub_CheckedChanged_Event = false;

            recognise_CheckBoxSub_CheckedChanged_Event = true;
        }

        /// <summary>
        /// When a file's combo box gets focus, the sender is cast to ComboBox and the group header
        /// is recomputed from that file's group. The top guard is lowered meanwhile.
        /// </summary>
        private void MainStackPanelSub_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!recognise_CheckBoxSub_CheckedChanged_Event) return;

            recognise_CheckBoxTop_CheckedChanged_Event = false;

            var monitoringFilePreDefinition = ((ComboBox) sender).Tag as MonitoringFilePreDefinition;
            
            ManageMonitoringDevicePatientPreDefinitionPredefinedPatientVisability(monitoringFilePreDefinition.Parent);

            recognise_CheckBoxTop_CheckedChanged_Event = true;
        }

        /// <summary>
        /// Deletes every file in a patient group after a Yes answer. No and Cancel both leave
        /// everything unchanged.
        /// </summary>
        private void RemoveMultipleFilesButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MonitoringDevicePatientPreDefinition monitoringDevicePatientPreDefinition = ((ImageButton)sender).Tag as MonitoringDevicePatientPreDefinition;

            var result = MessageBox.Show(StringLib.RemoveWirelessFolderCommand_FolderDeletionQuestion_message, StringLib.RemoveWirelessFolderCommand_FolderDeletionQuestion_caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            if (result != MessageBoxResult.Yes) return;

            try
            {
                foreach (var monitoringFilePreDefinition in monitoringDevicePatientPreDefinition.MonitoringFilePreDefinitions)
                {
                    var deleteMonitoringFileCommandParameter = new DeleteMonitoringFileCommandParameter()
                    {
                        MonitoringFileId = monitoringFilePreDefinition.MonitoringFileId,
                        LeavePatientLink = true
                    };
                    // LeavePatientLink is true for each deletion, and someFilesDeleted is set
                    // after each file, so files removed before a failure still count.
                    DeleteMonitoringFileCommand.Execute(deleteMonitoringFileCommandParameter);
                    someFilesDeleted = true;
                }

                monitoringDevicePatientPreDefinition.Parent.MonitoringDevicePatientPreDefinitions.Remove(monitoringDevicePatientPreDefinition);
                var parentDevice = monitoringDevicePatientPreDefinition.Parent;

                parentDevice.MonitoringDevicePatientPreDefinitions.Remove(monitoringDevicePatientPreDefinition);

                // Empty containers are pruned: a device with no groups left is removed from the
                // tree's collection, and otherwise it raises its property-changed events so the
                // view refreshes.
                if (parentDevice.MonitoringDevicePatientPreDefinitions.Count > 0)
                {
                    parentDevice.RaiseAllPropertyChangedEvents();
                }
                else
                {
                    ((ObservableCollection<MonitoringDevicePreDefinition>)monitoringFilesTreeView.ItemsSource).Remove(parentDevice);
                }
                ReEvaluateImportButtonClickability();

                Logger.Log(LogType.UnassignedFiles, "Unassigned sub files successfully deleted.");
            }
            catch (Exception ex)
            {
                // The inner exception's message is shown when there is one, otherwise the outer
                // one. The same message is logged and displayed.
                string innerExMessage = ex.Message;
                if (ex.InnerException != null) innerExMessage = ex.InnerException.Message;

                Logger.Log(LogType.UnassignedFilesError, "Error deleting unassigned sub files: " + innerExMessage);

                MessageBox.Show(StringLib.RemoveWirelessFolderCommand_FolderDeletionError_message + " " + innerExMessage, StringLib.RemoveWirelessFolderCommand_FolderDeletionError_caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // Runs after both success and failure, so the buttons reflect whatever was deleted
            // before an error.
            ReEvaluateImportButtonClickability();

        }

        /// <summary>
        /// Deletes one file after a Yes answer and prunes upwards. An emptied group is removed from
        /// its device, and an emptied device is removed from the tree.
        /// </summary>
        private void RemoveFileButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MonitoringFilePreDefinition monitoringFilePreDefinition = ((ImageButton)sender).Tag as MonitoringFilePreDefinition;

            var result = MessageBox.Show(StringLib.RemoveWirelessFileCommand_FileDeletionQuestion_message, StringLib.RemoveWirelessFileCommand_FileDeletionQuestion_caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            if (result != MessageBoxResult.Yes) return;

            try
            {
                var parentMonitoringDevicePatient = monitoringFilePreDefinition.Parent;
                var deleteMonitoringFileCommandParameter = new DeleteMonitoringFileCommandParameter()
                {
                    MonitoringFileId = monitoringFilePreDefinition.MonitoringFileId,
                    LeavePatientLink = true
                };
                DeleteMonitoringFileCommand.Execute(deleteMonitoringFileCommandParameter);
                // Set right after the command succeeds, before the tree is updated, so Assign can
                // be enabled even if the tree update then fails.
                someFilesDeleted = true;

                parentMonitoringDevicePatient.MonitoringFilePreDefinitions.Remove(monitoringFilePreDefinition);

                // A group with files left only raises its property-changed events; an emptied
                // group goes on to its device.
                if (parentMonitoringDevicePatient.MonitoringFilePreDefinitions.Count > 0)
                {
                    parentMonitoringDevicePatient.RaiseAllPropertyChangedEvents();
                }
                else
                {
                    var parentDevice = parentMonitoringDevicePatient.Parent;
                    parentDevice.MonitoringDevicePatientPreDefinitions.Remove(parentMonitoringDevicePatient);

                    if (parentDevice.MonitoringDevicePatientPreDefinitions.Count > 0)
                    {
                        parentDevice.RaiseAllPropertyChangedEvents();
                    }
                    else
                    {
                        ((ObservableCollection<MonitoringDevicePreDefinition>)monitoringFilesTreeView.ItemsSource).Remove(parentDevice);
                    }
                }
                ReEvaluateImportButtonClickability();

                Logger.Log(LogType.UnassignedFiles, "Unassigned file successfully deleted.");
            }
            catch (Exception ex)
            {
                // Uses the same message choice as the group delete: the inner message if present,
                // else the outer one.
                string innerExMessage = ex.Message;
                if (ex.InnerException != null) innerExMessage = ex.InnerException.Message;

                Logger.Log(LogType.UnassignedFilesError, "Error deleting an unassigned file: " + innerExMessage);

                MessageBox.Show(StringLib.RemoveWirelessFileCommand_FileDeletionError_message + " " + innerExMessage, StringLib.RemoveWirelessFileCommand_FileDeletionError_caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            ReEvaluateImportButtonClickability();

        }

        /// <summary>
        /// Shows the patient dialog modally, owned by this window. It returns the new patient on
        /// OK, after refreshing the main patient list, and returns null otherwise.
        /// </summary>
        private Patient AddNewPatient()
        {
            ManagePatientWindow managePatientWindow = new ManagePatientWindow();
            managePatientWindow.Owner = this;
            managePatientWindow.Initialize();

            // Value reads the nullable result of ShowDialog; for a modal dialog that result is
            // true or false.
            var result = managePatientWindow.ShowDialog().Value;

            if (result)
            {
                Configuration.PatientListControl.DisplayPatients(false);

                return managePatientWindow.Patient;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Sets a group's header patient from its files. Files with no patient are ignored. For
        /// example, files set to A, A and null give A, while files set to A and B give the
        /// different-patients entry, or null when that entry is turned off.
        /// </summary>
        private void ManageMonitoringDevicePatientPreDefinitionPredefinedPatientVisability(MonitoringDevicePatientPreDefinition monitoringDevicePatientPreDefinition)
        {
            Patient commonPatient = null;
            bool differentResult = false;

            foreach (var monitoringFilePreDefinition in monitoringDevicePatientPreDefinition.MonitoringFilePreDefinitions)
            {
                if (monitoringFilePreDefinition.PredefinedPatient != null)
                {
                    if (commonPatient == null)
                    {
                        commonPatient = monitoringFilePreDefinition.PredefinedPatient;
                    }
                    else
                    {
                        if (commonPatient.PatientId != monitoringFilePreDefinition.PredefinedPatient.PatientId)
                        {
                            differentResult = true;
                        }
                    }
                }
            }
            if (differentResult)
            {
                // The top guard is lowered so that setting the header from code is not handled as
                // a user choice that would overwrite every file.
                recognise_PatientComboBoxTop_SelectionChanged_Event = false;
                if (PreDefinitionsComboBoxHelper.AddDiffrentsPatientSign)
                {
                    // First needs the different-patients entry to be present in ActivePatients,
                    // which the AddDiffrentsPatientSign option set in the constructor provides.
                    monitoringDevicePatientPreDefinition.PredefinedPatient = monitoringDevicePatientPreDefinition.ActivePatients.Where(c => c.PatientId == PreDefinitionsComboBoxHelper.DiffrentPatientSignId).First();
                }
                else
                {
                    monitoringDevicePatientPreDefinition.PredefinedPatient = null;
                }
                recognise_PatientComboBoxTop_SelectionChanged_Event = true;
            }
            else
            {
                // commonPatient is null when no file has a patient, so this comparison then throws
                // unless the group's patient is also null.
                if (monitoringDevicePatientPreDefinition.PredefinedPatient == null || monitoringDevicePatientPreDefinition.PredefinedPatient.PatientId != commonPatient.PatientId)
                {
                    // The header is written only when it differs from the common patient, which
                    // avoids needless binding updates.
                    recognise_PatientComboBoxTop_SelectionChanged_Event = false;
                    monitoringDevicePatientPreDefinition.PredefinedPatient = commonPatient;
                    recognise_PatientComboBoxTop_SelectionChanged_Event = true;
                }
            }
        }

        /// <summary>
        /// Moves to the second step. It loads the tree for selectedDevice, hides the pre-filter
        /// panels and shows the tree and its buttons.
        /// </summary>
        private void DeviceNextButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            initAssignment();
            AssignmentPreFilters.Visibility = System.Windows.Visibility.Hidden;
            AssignmentPreFilterButtons.Visibility = System.Windows.Visibility.Hidden;
            AssignmentTreeview.Visibility = System.Windows.Visibility.Visible;
            AssignmentTreeviewButtons.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Collects a file-to-patient map for every file with a real patient. Device-patient
        /// pairings that differ from the device's last-used patient are collected as well, and the
        /// user must confirm them before the assign command runs.
        /// </summary>
        private void AssignButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Dictionary<Guid, Guid> patientAssignments = new Dictionary<Guid, Guid>();

            List<NewPatienToDeviceAssignment> newPatienToDeviceAssignments = new List<NewPatienToDeviceAssignment>();

            ObservableCollection<MonitoringDevicePreDefinition> monitoringDevices = monitoringFilesTreeView.ItemsSource as ObservableCollection<MonitoringDevicePreDefinition>;
            foreach (var monitoringDevice in monitoringDevices)
            {
                foreach (var monitoringDevicePatientPreDefinition in monitoringDevice.MonitoringDevicePatientPreDefinitions)
                {
                    foreach (var currentMonitoringFilePreDefinition in monitoringDevicePatientPreDefinition.MonitoringFilePreDefinitions)
                    {
                        if (currentMonitoringFilePreDefinition.PredefinedPatient != null && currentMonitoringFilePreDefinition.PredefinedPatient.PatientId != Guid.Empty
                            && currentMonitoringFilePreDefinition.PredefinedPatient.PatientId != PreDefinitionsComboBoxHelper.QuestionMarkId)
                        {
                            // Each file id becomes a key in the map. Dictionary.Add throws if the
                            // same key is added twice.
                            patientAssignments.Add(currentMonitoringFilePreDefinition.MonitoringFileId, currentMonitoringFilePreDefinition.PredefinedPatient.PatientId);
                            using (var dataLayer = new DataLayer())
                            {
                                // Looks the device up by name using the group's DeviceId and reads
                                // its last-used patient, opening a new DataLayer for each file.
                                MonitoringDevice monitoringDeviceEntity = dataLayer.GetMonitoringDeviceByName(currentMonitoringFilePreDefinition.Parent.DeviceId);
                                Patient setupPatient = null;

                                if (monitoringDeviceEntity != null)
                                {
                                    setupPatient = dataLayer.GetPatientByLastUsedMonitoringDevice(monitoringDeviceEntity);
                                }

                                // Counts as a new pairing when the device is unknown, has no last
                                // patient, or has a different last patient. Short-circuiting means
                                // setupPatient.PatientId is read only when setupPatient is not
                                // null.
                                if (!(monitoringDeviceEntity != null && setupPatient != null) || setupPatient.PatientId != currentMonitoringFilePreDefinition.PredefinedPatient.PatientId)
                                {
                                    // Pairs are kept unique by patient id and device id. For
                                    // example, device X last used by A, with two files set to B,
                                    // gives one pair (B, X).
                                    if (!newPatienToDeviceAssignments.Where(c => c.Patient.PatientId == currentMonitoringFilePreDefinition.PredefinedPatient.PatientId &&
                                        c.DeviceId == currentMonitoringFilePreDefinition.Parent.DeviceId).Any())
                                    {
                                        newPatienToDeviceAssignments.Add(new NewPatienToDeviceAssignment()
                                        {
                                            Patient = currentMonitoringFilePreDefinition.PredefinedPatient,
                                            DeviceId = currentMonitoringFilePreDefinition.Parent.DeviceId
                                        });
                                    }
                                }
                            }   
                        }
                    } //foreach-MonitoringFilePreDefinition
                } //foreach-MonitoringDevicePatientPreDefinition
            } //foreach-MonitoringDevicePreDefinition

            if (newPatienToDeviceAssignments.Count > 0)
            {
                var window = new CheckNewPatienToDeviceAssignmentsWindow(newPatienToDeviceAssignments);
                var result = window.ShowDialog().Value;
                // If the confirmation is declined, the window stays open and nothing is assigned.
                if (!result)
                {
                    return;
                }
            }

            try
            {
                // The command receives the map of file id to patient id built above.
                AssignUnassignedFilesCommand.Execute(patientAssignments);
            }
            catch (Exception ex)
            {
                string innerExMessage = ex.Message;
                if (ex.InnerException != null) innerExMessage = ex.InnerException.Message;

                MessageBox.Show(StringLib.AssignUnAssignedFilesWindow_AssignementError + " " + innerExMessage, StringLib.AssignUnAssignedFilesWindow_AssignementError_caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // DialogResult is set to true after the try block, so the window closes whether or not
            // the command threw.
            this.DialogResult = true;

        }

        /// <summary>
        /// Closes the dialog with a false result; no files are touched here.
        /// </summary>
        private void DeleteOldUnassigned_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Closes the dialog with a false result and leaves every assignment and file unchanged.
        /// </summary>
        private void CancleButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
