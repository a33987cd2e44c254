/*
 * Drives a modal WPF dialog in which the user reviews the monitoring files found under an import
 * path, assigns patients to device groups or single files, chooses what to include, and starts the
 * import. Background threads build the tree of device, device-patient and file predefinitions and
 * spin a waiting image, and they hand every UI change to the dispatcher. After changing the tree,
 * the check box, combo box and remove handlers call ReEvaluateImportButtonClickability, which sets
 * the import button and the warning box and hides the waiting grid. The recognise_ flags keep the
 * handlers from re-entering one another while bindings refresh. The import itself runs through an
 * application command. The static DataImported event then optionally clears the USB stick and
 * closes the dialog once the progress window reports it has closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZalneZa.MobilityMonitoring.Commands;
using ZalneZa.MobilityMonitoring.Controls.UIHelpers;
using ZalneZa.MobilityMonitoring.MMStringLib;
using ZalneZa.MobilityMonitoring.MonitoringFileImport;


namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// Interaktionslogik für ImportFilesWindow.xaml
    /// </summary>
    public partial class ImportFilesWindow : Window
    {

        #region Constructor
        /// <summary>
        /// Order matters here. importPath is stored first, and InitializeComponent creates the
        /// named controls used below. Owner and SetWindowHight both read Configuration.MainWindow,
        /// so it must already exist. isFromUsbStick only decides whether the clear-stick check box
        /// is shown and what it starts as. Otherwise the box is hidden and unchecked, so
        /// DataImportCompleted clears nothing.
        /// </summary>
        public ImportFilesWindow(string importPath, bool isFromUsbStick)
        {
            this.importPath = importPath;
            InitializeComponent();
            Owner = Configuration.MainWindow;

            // Resets the shared static combo box helper before this window's combo boxes use it,
            // and switches off its question-mark and different-patient entries. These are static
            // members, so this changes state shared across the program.
            PreDefinitionsComboBoxHelper.Instance = null;
            SetWindowHight();
            PreDefinitionsComboBoxHelper.AddQuestionMarks = false;
            PreDefinitionsComboBoxHelper.AddDiffrentsPatientSign = false;

            if (isFromUsbStick)
            {
                clearUsbStickAfterImportCheckBox.IsChecked = Configuration.CurrentUser.ClearUsbStickAfterImportDefault;
                ClearUsbStickQuestionCheckBoxVisability = Visibility.Visible;
            }
            else
            {
                clearUsbStickAfterImportCheckBox.IsChecked = false;
                ClearUsbStickQuestionCheckBoxVisability = Visibility.Collapsed;
            }

            // The waiting grid is shown before the tree is filled. It is hidden again by
            // ReEvaluateImportButtonClickability, which InitialLoad calls once the predefinitions
            // are bound.
            ShowLaodingWaitGrid();
            monitoringFilesImporter = new MonitoringFilesImporter(importPath);
            // DataImported is reached through the type name, so it is a static event. The handler
            // is removed in ImportFilesWindow_Closing; without that, the static event would keep
            // this window referenced and keep calling DataImportCompleted after it closed.
            MonitoringFilesImporter.DataImported += DataImportCompleted;
            this.Closing += ImportFilesWindow_Closing;
            // Both threads are ordinary foreground threads started from the constructor. One turns
            // loadingWaitImage until rotateImage becomes false. The other builds the predefinition
            // tree off the UI thread.
            System.Threading.Thread rotateImageThread = new System.Threading.Thread(RotateLoadingWaitImageThreaded);
            rotateImageThread.Start();
            System.Threading.Thread initialLoadThread = new System.Threading.Thread(InitialLoad);
            initialLoadThread.Start();
        }


        /// <summary>
        /// Runs however the dialog closes: cancel, DialogResult after an import, or the window
        /// frame. It stops the rotation loop at its next check and detaches from the static
        /// DataImported event.
        /// </summary>
        private void ImportFilesWindow_Closing(object sender, CancelEventArgs e)
        {
            rotateImage = false;
            MonitoringFilesImporter.DataImported -= DataImportCompleted;
        }
        #endregion






        #region Dependency Properties
        /// <summary>
        /// Written only by ReEvaluateImportButtonClickability, together with the warning box
        /// properties below.
        /// </summary>
        public static readonly DependencyProperty ImportDataButtonEnabledProperty = DependencyProperty.Register("ImportDataButtonEnabled", typeof(bool), typeof(ImportFilesWindow), new UIPropertyMetadata((PropertyChangedCallback)null));
        public bool ImportDataButtonEnabled
        {
            get { return (bool)GetValue(ImportDataButtonEnabledProperty); }
            set { SetValue(ImportDataButtonEnabledProperty, value); }
        }

        /// <summary>
        /// Visibility and text of the warning box are always set as a pair by
        /// ReEvaluateImportButtonClickability, and Collapsed always comes with an empty text.
        /// </summary>
        public static readonly DependencyProperty WarningBoxVisabilityProperty = DependencyProperty.Register("WarningBoxVisability", typeof(Visibility), typeof(ImportFilesWindow), new UIPropertyMetadata((PropertyChangedCallback)null));
        public Visibility WarningBoxVisability
        {
            get { return (Visibility)GetValue(WarningBoxVisabilityProperty); }
            set { SetValue(WarningBoxVisabilityProperty, value); }
        }


        public static readonly DependencyProperty WarningBoxTextProperty = DependencyProperty.Register("WarningBoxText", typeof(string), typeof(ImportFilesWindow), new UIPropertyMetadata((PropertyChangedCallback)null));
        public string WarningBoxText
        {
            get { return (string)GetValue(WarningBoxTextProperty); }
            set { SetValue(WarningBoxTextProperty, value); }
        }

        /// <summary>
        /// Set once in the constructor, from isFromUsbStick.
        /// </summary>
        public static readonly DependencyProperty ClearUsbStickQuestionCheckBoxVisabilityProperty = DependencyProperty.Register("ClearUsbStickQuestionCheckBoxVisability", typeof(Visibility), typeof(ImportFilesWindow), new UIPropertyMetadata((PropertyChangedCallback)null));
        public Visibility ClearUsbStickQuestionCheckBoxVisability
        {
            get { return (Visibility)GetValue(ClearUsbStickQuestionCheckBoxVisabilityProperty); }
            set { SetValue(ClearUsbStickQuestionCheckBoxVisabilityProperty, value); }
        }

        /// <summary>
        /// Changed only inside ShowLaodingWaitGridThreaded, through the dispatcher, so worker
        /// threads never write it directly.
        /// </summary>
        public static readonly DependencyProperty LoaddingWaitGridVisabilityProperty = DependencyProperty.Register("LoaddingWaitGridVisability", typeof(Visibility), typeof(ImportFilesWindow), new UIPropertyMetadata((PropertyChangedCallback)null));
        public Visibility LoaddingWaitGridVisability
        {
            get { return (Visibility)GetValue(LoaddingWaitGridVisabilityProperty); }
            set { SetValue(LoaddingWaitGridVisabilityProperty, value); }
        }
        #endregion

        #region Delegates
        public delegate void InitialLoadDelegate();
        #endregion

        #region Private Variables
        /// <summary>
        /// Cached by ReEvaluateImportButtonClickability for the files currently selected for
        /// import. ImportButton_Click reads it to decide whether to ask for confirmation first.
        /// </summary>
        private bool importProblematic = false;
        private string importPath = string.Empty;
        private MonitoringFilesImporter monitoringFilesImporter = null;
        /// <summary>
        /// Loop flag for RotateLoadingWaitImageThreaded. The rotation thread sets it true when it
        /// starts, and the Closing handler sets it false to end the loop.
        /// </summary>
        private bool rotateImage = false;
        /// <summary>
        /// Current rotation of loadingWaitImage in degrees. It is only changed inside dispatcher
        /// callbacks on the UI thread.
        /// </summary>
        private int currentAngle = 0;
        /// <summary>
        /// Latest requested state of the waiting grid. A show request that runs after a hide
        /// request sees false here and hides instead.
        /// </summary>
        private bool stillShowTheLoadingWaitGrid = false;
        /// <summary>
        /// Re-entrancy guards: while one of these is false, the matching handler returns at once.
        /// Handlers clear a guard before changing the tree or a selection, so the events those
        /// changes raise do not run the same logic again, and they set it back afterwards.
        /// </summary>
        private bool recognise_PatientComboBoxTop_SelectionChanged_Event = true;
        private bool recognise_PatientComboBoxSub_SelectionChanged_Event = true;
        private bool recognise_CheckBoxTop_CheckedChanged_Event = true;
        private bool recognise_CheckBoxSub_CheckedChanged_Event = true;
        #endregion

        
        #region Private Functions
        /// <summary>
        /// Runs on its own thread so that GetMonitoringDevicePreDefinitions does not block the UI.
        /// Only the ItemsSource assignment and the button re-evaluation are marshalled to the UI
        /// thread, and Invoke waits for them to finish.
        /// </summary>
        private void InitialLoad()
        {
            System.Collections.ObjectModel.ObservableCollection<MonitoringDevicePreDefinition> model = monitoringFilesImporter.GetMonitoringDevicePreDefinitions();

            monitoringFilesTreeView.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
            {
                monitoringFilesTreeView.ItemsSource = model;
                ReEvaluateImportButtonClickability();
            }));
        }

        /// <summary>
        /// Sizes the dialog to the main window's current rendered size. ActualHeight and
        /// ActualWidth are zero if the main window has not yet been laid out.
        /// </summary>
        private void SetWindowHight()
        {
            this.Height = Configuration.MainWindow.ActualHeight;
            this.Width = Configuration.MainWindow.ActualWidth;
        }

        /// <summary>
        /// Each pass adds 5 degrees on the UI thread and then sleeps 50 ms, so a full turn takes 72
        /// passes: about 3.6 seconds plus dispatch time.
        /// </summary>
        private void RotateLoadingWaitImageThreaded()
        {
            rotateImage = true;
            
            while (rotateImage)
            {
                loadingWaitImage.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
                {
                    currentAngle += 5;
                    // The wrap only fires above 360. For example, 355 goes to 360, the next pass
                    // gives 365, and that becomes 5.
                    if (currentAngle > 360)
                        currentAngle -= 360;


                    // A fresh transform is built on each tick and replaces the previous
                    // RenderTransform, so the rotation is absolute rather than cumulative.
                    System.Windows.Media.RotateTransform rt = new System.Windows.Media.RotateTransform();
                    rt.Angle = currentAngle;       // angle in degrees
                    rt.CenterX = 16;       // center of the image
                    rt.CenterY = 16;

                    System.Windows.Media.TransformGroup tg = new System.Windows.Media.TransformGroup();
                    tg.Children.Add(rt);

                    loadingWaitImage.RenderTransform = tg;
                }));
                // The sleep is outside the Invoke, so the UI thread is free between frames.
                System.Threading.Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Show and hide both start a new thread that calls back through the dispatcher, so they
        /// return at once from any thread. The flag is written before the thread starts, so the
        /// thread sees the latest request.
        /// </summary>
        private void ShowLaodingWaitGrid()
        {
            stillShowTheLoadingWaitGrid = true;
            System.Threading.Thread showLoadingWaitGridThread = new System.Threading.Thread(ShowLaodingWaitGridThreaded);
            showLoadingWaitGridThread.Start(true);
        }

        private void HideLoadingWaitGrid()
        {
            stillShowTheLoadingWaitGrid = false;
            System.Threading.Thread hideLoadingWaitGridThread = new System.Threading.Thread(ShowLaodingWaitGridThreaded);
            hideLoadingWaitGridThread.Start(false);
        }

        private void ShowLaodingWaitGridThreaded(object parameter)
        {
            // A show request only shows the grid if no hide has been requested since. For example,
            // Show followed quickly by Hide leaves the flag false, so the show thread hides the
            // grid as well. A false parameter always hides. Hidden keeps the grid's layout space,
            // unlike Collapsed.
            if ((bool)parameter && stillShowTheLoadingWaitGrid)
            {
                loadingWaitGrid.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
                {
                    LoaddingWaitGridVisability = Visibility.Visible;
                }));
            }
            else
            {
                loadingWaitGrid.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
                {
                    LoaddingWaitGridVisability = Visibility.Hidden;
                }));
            }
        }
        #endregion


        




        /// <summary>
        /// Setting DialogResult on a dialog closes it and runs ImportFilesWindow_Closing, and
        /// ShowDialog returns false to the caller.
        /// </summary>
        private void CancleButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }


        /// <summary>
        /// The ImageButton's Tag carries the device-patient predefinition for a whole folder. Only
        /// an explicit Yes continues; No and Cancel both return without re-evaluating the button.
        /// </summary>
        private void RemoveMultipleFilesButton_Click(object sender, RoutedEventArgs e)
        {
            MonitoringDevicePatientPreDefinition monitoringDevicePatientPreDefinition = ((ImageButton)sender).Tag as MonitoringDevicePatientPreDefinition; ;
            MessageBoxResult result = MessageBox.Show(StringLib.RemoveFolderFromDataSourceCommand_FolderDeletionQuestion_message, StringLib.RemoveFolderFromDataSourceCommand_FolderDeletionQuestion_caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

            if (result != MessageBoxResult.Yes)
                return;
            try
            {
                // The folder is removed from the data source first. The node leaves its parent's
                // collection only if the command returns without throwing, so after a failure the
                // tree still shows it.
                AppCommands.RemoveFolderFromDataSourceCommand.Execute(monitoringDevicePatientPreDefinition.FolderPath);
                MonitoringDevicePreDefinition alteredFromMDPPdef = monitoringDevicePatientPreDefinition.Parent;
                alteredFromMDPPdef.MonitoringDevicePatientPreDefinitions.Remove(monitoringDevicePatientPreDefinition);

                //--> Files have been removed, so every shown patient predefinition has to be refreshed
                foreach (MonitoringDevicePreDefinition monitoringDevicePreDefinition in MonitoringDevicePreDefinition.AllMonitoringDevicePreDefinitions)
                {
                    // Walks the static AllMonitoringDevicePreDefinitions list, so the groups under
                    // every device are refreshed, not only the one just changed.
                    foreach (MonitoringDevicePatientPreDefinition mdppDefinition in monitoringDevicePreDefinition.MonitoringDevicePatientPreDefinitions)
                    {
                        mdppDefinition.RaiseAllPropertyChangedEvents();
                    }
                }
            }
            catch
            {
                // Any exception from the command or the collection update ends here. The message's
                // {!folderpath!} placeholder is filled with the folder path.
                MessageBox.Show(StringLib.RemoveFolderFromDataSourceCommand_FolderDeletionError_message.Replace("{!folderpath!}", monitoringDevicePatientPreDefinition.FolderPath), StringLib.RemoveFolderFromDataSourceCommand_FolderDeletionError_caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Runs after a successful removal and after a failed one alike, and it also hides the
            // waiting grid.
            ReEvaluateImportButtonClickability();
        }

        /// <summary>
        /// Same flow as the folder removal, but for one file. The parent is captured before the
        /// command runs, and afterwards only that parent is refreshed rather than every group.
        /// </summary>
        private void RemoveFileButton_Click(object sender, RoutedEventArgs e)
        {
            MonitoringFilePreDefinition monitoringFilePreDefinition = ((ImageButton)sender).Tag as MonitoringFilePreDefinition;
            MessageBoxResult result = MessageBox.Show(StringLib.RemoveFileFromDataSourceCommand_FileDeletionQuestion_message, StringLib.RemoveFileFromDataSourceCommand_FileDeletionQuestion_caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

            if (result != MessageBoxResult.Yes)
                return;
            try
            {
                MonitoringDevicePatientPreDefinition alteredFromParentDefinition = monitoringFilePreDefinition.Parent;
                AppCommands.RemoveFileFromDataSourceCommand.Execute(monitoringFilePreDefinition.FilePath);
                alteredFromParentDefinition.MonitoringFilePreDefinitions.Remove(monitoringFilePreDefinition);
                alteredFromParentDefinition.RaiseAllPropertyChangedEvents();
            }
            catch
            {
                MessageBox.Show(StringLib.RemoveFileFromDataSourceCommand_FileDeletionError_message.Replace("{!filepath!}", monitoringFilePreDefinition.FilePath), StringLib.RemoveFileFromDataSourceCommand_FileDeletionError_caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            ReEvaluateImportButtonClickability();
        }


        /// <summary>
        /// Assigns a patient to a whole device-patient group and pushes it down to each of its
        /// files. The selected value is a Guid. Guid.Empty opens the new-patient dialog,
        /// QuestionMarkId yields a placeholder patient named "?", DiffrentPatientSignId yields
        /// null, and any other id is looked up in the database.
        /// </summary>
        private void PatientComboBoxTop_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!recognise_PatientComboBoxTop_SelectionChanged_Event)
                return;

            // The grid is shown before the work and hidden by ReEvaluateImportButtonClickability
            // in the finally block. That block also runs on the early return for a null selection.
            ShowLaodingWaitGrid();
            try
            {
                // Cleared before any selection changes below, so resetting SelectedItem or
                // SelectedIndex re-enters this handler only to return immediately.
                recognise_PatientComboBoxTop_SelectionChanged_Event = false;
                System.Windows.Controls.ComboBox combobox = sender as System.Windows.Controls.ComboBox;
                MonitoringDevicePatientPreDefinition monitoringDevicePatientPreDefinition = combobox.Tag as MonitoringDevicePatientPreDefinition;
                Patient selectedSelectPatient = null;
                if (combobox.SelectedValue == null)
                    return;
                if ((Guid)combobox.SelectedValue == Guid.Empty)
                {
                    //--> There is no patient defined add new Patient
                    selectedSelectPatient = AddNewPatient();
                }
                else if ((Guid)combobox.SelectedValue == PreDefinitionsComboBoxHelper.QuestionMarkId)
                {
                    selectedSelectPatient = new Patient() { Firstname = "?", PatientId = PreDefinitionsComboBoxHelper.QuestionMarkId };
                }
                else if ((Guid)combobox.SelectedValue == PreDefinitionsComboBoxHelper.DiffrentPatientSignId)
                {
                    selectedSelectPatient = null;
                }
                else
                {
                    using (DataLayer dataLayer = new DataLayer())
                    {
                        selectedSelectPatient = dataLayer.GetPatientByPatientId((Guid)combobox.SelectedValue);
                    }
                }

                //if selected patient is different from null, then this means it is not the existing default patient assignment
                if (selectedSelectPatient != null)
                {
                    PreDefinitionsComboBoxHelper.Instance = null;    //--> ensure it will be rebuild
                    monitoringDevicePatientPreDefinition.PredefinedPatient = selectedSelectPatient;

                    //---------> Alter all include monitoring file pre definitions, which have been assigned to the same device 
                    //in order to show all of them the same patient in the ui and to ensure that all will be imported to that patient
                    recognise_PatientComboBoxSub_SelectionChanged_Event = false;

                    // Each file in the group gets the same patient. The sub combo guard is off
                    // while their bindings refresh, so PatientComboBoxSub_SelectionChanged does
                    // not run for each file and recompute the parent.
                    foreach (MonitoringFilePreDefinition monitoringFilePreDefinition in monitoringDevicePatientPreDefinition.MonitoringFilePreDefinitions)
                    {
                        monitoringFilePreDefinition.PredefinedPatient = selectedSelectPatient;
                        monitoringFilePreDefinition.RaiseAllPropertyChangedEvents();
                    }
                    System.Threading.Thread.Sleep(5);
                    recognise_PatientComboBoxSub_SelectionChanged_Event = true;
                    // The group itself is refreshed last, after the sub guard has been restored.
                    monitoringDevicePatientPreDefinition.RaiseAllPropertyChangedEvents();
                }
                else
                {
                    //--> Reselect the last selected value
                    if (combobox.Items.Count > 1 && e.RemovedItems.Count > 0)
                    {
                        // A null patient comes from a cancelled new-patient dialog, the
                        // different-patients entry, or a lookup that returned null. In that case
                        // the previous choice is put back from RemovedItems, or the selection is
                        // cleared when nothing was removed or the list has at most one item.
                        combobox.SelectedItem = e.RemovedItems[0];
                    }
                    else
                    {
                        combobox.SelectedIndex = -1;
                    }
                }
            }
            finally
            {
                // The guard is restored only after this pause. Re-evaluation runs on every exit
                // path, including the null-selection return and any exception.
                System.Threading.Thread.Sleep(5);

                recognise_PatientComboBoxTop_SelectionChanged_Event = true;
                ReEvaluateImportButtonClickability();
            }
        }

        /// <summary>
        /// Per-file counterpart of PatientComboBoxTop_SelectionChanged, with the same Guid cases
        /// and the same revert logic. A chosen patient is set on this file only.
        /// ManageMonitoringDevicePatientPreDefinitionPredefinedPatientVisability then recomputes
        /// what the parent group shows.
        /// </summary>
        private void PatientComboBoxSub_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!recognise_PatientComboBoxSub_SelectionChanged_Event) 
                return;

            ShowLaodingWaitGrid();
            try
            {
                recognise_PatientComboBoxSub_SelectionChanged_Event = false;
                System.Windows.Controls.ComboBox combobox = sender as System.Windows.Controls.ComboBox;
                MonitoringFilePreDefinition monitoringFilePreDefinition = combobox.Tag as MonitoringFilePreDefinition;
                Patient selectedSelectPatient = null;
                if (combobox.SelectedValue == null)
                    return;
                if ((Guid)combobox.SelectedValue == Guid.Empty)
                {
                    //--> There is no patient defined add new Patient
                    selectedSelectPatient = AddNewPatient();
                }
                else if ((Guid)combobox.SelectedValue == PreDefinitionsComboBoxHelper.QuestionMarkId)
                {
                    selectedSelectPatient = new Patient() { Firstname = "?", PatientId = PreDefinitionsComboBoxHelper.QuestionMarkId };
                }
                else if ((Guid)combobox.SelectedValue == PreDefinitionsComboBoxHelper.DiffrentPatientSignId)
                {
                    selectedSelectPatient = null;
                }
                else
                {
                    using (DataLayer dataLayer = new DataLayer())
                    {
                        selectedSelectPatient = dataLayer.GetPatientByPatientId((Guid)combobox.SelectedValue);
                    }
                }

                //if selected patient is different from null, then this means it is not the existing default patient assignment
                if (selectedSelectPatient != null)
                {
                    PreDefinitionsComboBoxHelper.Instance = null;    //--> ensure it will be rebuild
                    monitoringFilePreDefinition.PredefinedPatient = selectedSelectPatient;
                    monitoringFilePreDefinition.RaiseAllPropertyChangedEvents();
                    // The parent's combo change made there runs with the top guard off, so it does
                    // not push the patient back down to the other files.
                    ManageMonitoringDevicePatientPreDefinitionPredefinedPatientVisability(monitoringFilePreDefinition.Parent);
                }
                else
                {
                    //--> Reselect the last selected value
                    if (combobox.Items.Count > 1 && e.RemovedItems.Count > 0)
                    {
                        combobox.SelectedItem = e.RemovedItems[0];
                    }
                    else
                    {
                        combobox.SelectedIndex = -1;
                    }
                }
            }
            finally
            {
                System.Threading.Thread.Sleep(5);

                recognise_PatientComboBoxSub_SelectionChanged_Event = true;
                ReEvaluateImportButtonClickability();
            }
        }

        /// <summary>
        /// Opens ManagePatientWindow as a modal child of this dialog. On true, the main patient
        /// list is redrawn so the new patient appears there, and the new Patient is returned. On
        /// false it returns null, which both combo handlers treat as no selection and revert.
        /// </summary>
        private Patient AddNewPatient()
        {
            ManagePatientWindow managePatientWindow = new ManagePatientWindow();
            managePatientWindow.Owner = this;
            managePatientWindow.Initialize();
            bool result = managePatientWindow.ShowDialog().Value;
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
        /// Derives the group's patient from its files, counting only files that are included in the
        /// import and have a patient. The top guard is off while the group refreshes, so its combo
        /// change does not push a patient down to the files.
        /// </summary>
        private void ManageMonitoringDevicePatientPreDefinitionPredefinedPatientVisability(MonitoringDevicePatientPreDefinition monitoringDevicePatientPreDefinition)
        {
            //--> Set the patient for the mdpp if all monitoring file pre definitions under the tree has been initialized with the same
            //patient.. or disable the mdpp selection, if they have been initialized with diffrent patients
            //Or do not check anything and leave it me the user to set the mdpp patient, if nothings has been initialized
            Patient toBeShownPatient = null;
            bool disableMDPPComboBox = false;
            bool nothingInitialized = true;
            // Example: included files with P1 and P1 plus an excluded file with P2 give P1, which
            // is set on the group if it differs. Included files with P1 and P2 set the group's
            // patient to null. If no included file has a patient, the group is left untouched.
            foreach (MonitoringFilePreDefinition monitoringFilePreDefinition in monitoringDevicePatientPreDefinition.MonitoringFilePreDefinitions)
            {
                if (monitoringFilePreDefinition.IncludeInImport && monitoringFilePreDefinition.PredefinedPatient != null)
                {
                    nothingInitialized = false;
                    if (toBeShownPatient == null)
                    {
                        toBeShownPatient = monitoringFilePreDefinition.PredefinedPatient;
                    }
                    else
                    {
                        // Patients are compared by PatientId, so two Patient objects with the same
                        // id count as equal. The first mismatch ends the scan.
                        if (toBeShownPatient.PatientId != monitoringFilePreDefinition.PredefinedPatient.PatientId)
                        {
                            disableMDPPComboBox = true;
                            break;
                        }
                    }
                }
            }

            //--> Set the patient for the mdpp, if all monitoring file pre definitions under this Patient combobox, have been initialized with the same
            //patient and diasble the mdpp selection, if they have been initialized with diffrent patients.. set them to null
            recognise_CheckBoxTop_CheckedChanged_Event = false;
            // The top check box guard is off for this whole update, including the case where
            // nothing changes.
            if (!nothingInitialized)
            {
                if (disableMDPPComboBox)
                {
                    recognise_PatientComboBoxTop_SelectionChanged_Event = false;
                    monitoringDevicePatientPreDefinition.PredefinedPatient = null;
                    monitoringDevicePatientPreDefinition.RaiseAllPropertyChangedEvents();
                    System.Threading.Thread.Sleep(5);
                    recognise_PatientComboBoxTop_SelectionChanged_Event = true;
                }
                else if (monitoringDevicePatientPreDefinition.PredefinedPatient == null
                    || monitoringDevicePatientPreDefinition.PredefinedPatient.PatientId != toBeShownPatient.PatientId)
                {
                    recognise_PatientComboBoxTop_SelectionChanged_Event = false;
                    monitoringDevicePatientPreDefinition.PredefinedPatient = toBeShownPatient;
                    monitoringDevicePatientPreDefinition.RaiseAllPropertyChangedEvents();
                    System.Threading.Thread.Sleep(5);
                    recognise_PatientComboBoxTop_SelectionChanged_Event = true;
                }
            }

            System.Threading.Thread.Sleep(5);
            recognise_CheckBoxTop_CheckedChanged_Event = true;
        }

        /// <summary>
        /// Copies the group check box's state into IncludeInImport of every file in the group. The
        /// group's own IncludeInImport is not written by this handler.
        /// </summary>
        private void CheckBoxTop_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (!recognise_CheckBoxTop_CheckedChanged_Event)
                return;
            ShowLaodingWaitGrid();
            // With the sub guard off, the files' check boxes updating through their bindings do
            // not each run CheckBoxSub_CheckedChanged.
            recognise_CheckBoxSub_CheckedChanged_Event = false;
            MonitoringDevicePatientPreDefinition uiTopMonitoringDevicePatientPreDefinition = ((System.Windows.Controls.CheckBox)sender).Tag as MonitoringDevicePatientPreDefinition;
            foreach (MonitoringFilePreDefinition monitoringFilePreDefinition in uiTopMonitoringDevicePatientPreDefinition.MonitoringFilePreDefinitions)
            {
                monitoringFilePreDefinition.IncludeInImport = ((System.Windows.Controls.CheckBox)sender).IsChecked.Value;
                monitoringFilePreDefinition.RaiseAllPropertyChangedEvents();
            }
            uiTopMonitoringDevicePatientPreDefinition.RaiseAllPropertyChangedEvents();
            System.Threading.Thread.Sleep(5);
            recognise_CheckBoxSub_CheckedChanged_Event = true;
            ReEvaluateImportButtonClickability();
        }

        /// <summary>
        /// Reacts to a single file's check box. It does not write IncludeInImport itself, and the
        /// parent recompute reads the value the file already holds.
        /// </summary>
        private void CheckBoxSub_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (!recognise_CheckBoxSub_CheckedChanged_Event)
                return; 
            ShowLaodingWaitGrid();
            // With the top guard off, refreshing the group's check box cannot run
            // CheckBoxTop_CheckedChanged and overwrite every file's inclusion.
            recognise_CheckBoxTop_CheckedChanged_Event = false;
            MonitoringFilePreDefinition uiSubMonitoringFilePreDefinition = ((System.Windows.Controls.CheckBox)sender).Tag as MonitoringFilePreDefinition;

            ManageMonitoringDevicePatientPreDefinitionPredefinedPatientVisability(uiSubMonitoringFilePreDefinition.Parent);
            uiSubMonitoringFilePreDefinition.Parent.RaiseAllPropertyChangedEvents();
            uiSubMonitoringFilePreDefinition.RaiseAllPropertyChangedEvents();
            System.Threading.Thread.Sleep(5);
            recognise_CheckBoxTop_CheckedChanged_Event = true;
            ReEvaluateImportButtonClickability();
        }

        




        /// <summary>
        /// Collects every file that is included and sits in an included group, then decides in
        /// priority order. No such file, then any file without a patient, then any file with
        /// ImportPossible false each disable the button with a matching warning. Otherwise the
        /// button is enabled, and a warning appears only if some file is ImportProblematic. The
        /// method needs the ItemsSource set by InitialLoad and must run on the UI thread.
        /// </summary>
        private void ReEvaluateImportButtonClickability()
        {
            System.Collections.ObjectModel.ObservableCollection<MonitoringDevicePreDefinition> monitoringDevicePreDefinitions = monitoringFilesTreeView.ItemsSource as System.Collections.ObjectModel.ObservableCollection<MonitoringDevicePreDefinition>;
            List< MonitoringFilePreDefinition> monitoringFilePreDefinitions = new List<MonitoringFilePreDefinition>();
            foreach (MonitoringDevicePreDefinition monitoringDevicePreDefinition in monitoringDevicePreDefinitions)
            {
                foreach (MonitoringDevicePatientPreDefinition monitoringDevicePatientPreDefinitionS in monitoringDevicePreDefinition.MonitoringDevicePatientPreDefinitions.Where(c=>c.IncludeInImport))
                {
                    foreach (MonitoringFilePreDefinition monitoringFilePreDefinition in monitoringDevicePatientPreDefinitionS.MonitoringFilePreDefinitions.Where(c => c.IncludeInImport))
                    {
                        monitoringFilePreDefinitions.Add(monitoringFilePreDefinition);
                    }
                }
            }
            // Example: of three collected files, one has no patient and another is not importable.
            // Only the no-patient warning is shown, because that branch is tested first.
            bool clickable = monitoringFilePreDefinitions.Count > 0;
            bool allImportPossible = !(monitoringFilePreDefinitions.Where(c=>c.ImportPossible == false)).Any();
            // IncludeInImport is already true for every collected file, so in effect this tests
            // PredefinedPatient alone.
            bool patientNotInitialized = (monitoringFilePreDefinitions.Where(c=>c.PredefinedPatient == null && c.IncludeInImport)).Any();
            // Stored in the field, so ImportButton_Click acts on the result of the last
            // re-evaluation.
            importProblematic = (monitoringFilePreDefinitions.Where(c => c.ImportProblematic == true)).Any();
            if (!clickable)
            {
                this.ImportDataButtonEnabled = false;
                WarningBoxVisability = Visibility.Visible;
                WarningBoxText = StringLib.ImportFilesWindow_NoDataForImportAvailable;
            }
            else if (patientNotInitialized)
            {
                this.ImportDataButtonEnabled = false;
                WarningBoxVisability = Visibility.Visible;
                WarningBoxText = StringLib.ImportFilesWindow_ImportNotPossible_NoPatientDefinedSomeFiles;
            }
            else if (!allImportPossible)
            {
                this.ImportDataButtonEnabled = false;
                WarningBoxVisability = Visibility.Visible;
                WarningBoxText = StringLib.ImportFilesWindow_DataCanNotBeImported;
            }
            else
            {
                this.ImportDataButtonEnabled = true;
                if (this.importProblematic)
                {
                    WarningBoxVisability = Visibility.Visible;
                    WarningBoxText = StringLib.ImportFilesWindow_DataImportMayOverrideExistingData;
                }
                else
                {
                    WarningBoxVisability = Visibility.Collapsed;
                    WarningBoxText = string.Empty;
                }
            }
            // Every call ends by asking for the waiting grid to be hidden, which is how the
            // handlers that showed it close it again.
            HideLoadingWaitGrid();
        }






        /// <summary>
        /// If the last re-evaluation found problematic files, the user must confirm. The question
        /// defaults to No, and only Yes goes on.
        /// </summary>
        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            bool import = true;
            if (this.importProblematic)
            {
                MessageBoxResult result = MessageBox.Show(StringLib.ImportFilesWindow_DataImportMayOverrideExistingData_Question_Message, StringLib.ImportFilesWindow_DataImportMayOverrideExistingData_Question_Caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Error, MessageBoxResult.No);
                import = result == MessageBoxResult.Yes;
            }


            if (import)
            {
                // Collects the same included files as ReEvaluateImportButtonClickability. For each
                // one, it compares the file's patient with the last patient recorded for its
                // device.
                System.Collections.ObjectModel.ObservableCollection<MonitoringDevicePreDefinition> monitoringDevicePreDefinitions = monitoringFilesTreeView.ItemsSource as System.Collections.ObjectModel.ObservableCollection<MonitoringDevicePreDefinition>;
                List<MonitoringFilePreDefinition> monitoringFilePreDefinitions = new List<MonitoringFilePreDefinition>();
                List<NewPatienToDeviceAssignment> newPatienToDeviceAssignments = new List<NewPatienToDeviceAssignment>();
                
                using (DataLayer dataLayer = new DataLayer())
                {
                    foreach (MonitoringDevicePreDefinition monitoringDevicePreDefinition in monitoringDevicePreDefinitions)
                    {
                        foreach (MonitoringDevicePatientPreDefinition monitoringDevicePatientPreDefinitionS in monitoringDevicePreDefinition.MonitoringDevicePatientPreDefinitions.Where(c => c.IncludeInImport))
                        {
                            foreach (MonitoringFilePreDefinition monitoringFilePreDefinition in monitoringDevicePatientPreDefinitionS.MonitoringFilePreDefinitions.Where(c => c.IncludeInImport))
                            {
                                monitoringFilePreDefinitions.Add(monitoringFilePreDefinition);

                                //-----> Get last patient from this monitoring  device
                                MonitoringDevice monitoringDevice = dataLayer.GetMonitoringDeviceByName(monitoringFilePreDefinition.Parent.DeviceId);
                                Patient lastDeviceUsedPatient = null;
                                if (monitoringDevice != null)
                                {
                                    // A device name the database does not know leaves both values
                                    // null, which counts as a new assignment below.
                                    lastDeviceUsedPatient = dataLayer.GetPatientByLastUsedMonitoringDevice(monitoringDevice);
                                }


                                //-----> Check if new patient to device assignment has been defined
                                if ((monitoringDevice == null || lastDeviceUsedPatient == null) ||
                                    (lastDeviceUsedPatient.PatientId != monitoringFilePreDefinition.PredefinedPatient.PatientId))
                                {
                                    // A file needs confirmation when its device is unknown, the
                                    // device has no last patient, or that patient's id differs
                                    // from the file's. PredefinedPatient is dereferenced here, and
                                    // ReEvaluateImportButtonClickability disables the import
                                    // button if any collected file lacks one. Duplicates by
                                    // patient id and device id are skipped. For example, two files
                                    // from device D1 for patient P2, where D1 last served P1, give
                                    // a single entry.
                                    if (!newPatienToDeviceAssignments.Any(c => c.Patient.PatientId == monitoringFilePreDefinition.PredefinedPatient.PatientId && c.DeviceId == monitoringFilePreDefinition.Parent.DeviceId))
                                    {
                                        newPatienToDeviceAssignments.Add(new NewPatienToDeviceAssignment()
                                        {
                                            Patient = monitoringFilePreDefinition.PredefinedPatient,
                                            DeviceId = monitoringFilePreDefinition.Parent.DeviceId
                                        });
                                    }
                                }
                            }
                        }
                    }

                    // Cancelling the check window returns before the import command, so nothing is
                    // imported and this dialog stays open.
                    if (newPatienToDeviceAssignments.Count > 0)
                    {
                        CheckNewPatienToDeviceAssignmentsWindow checkNewPatienToDeviceAssignmentsWindow = new CheckNewPatienToDeviceAssignmentsWindow(newPatienToDeviceAssignments);
                        if (!checkNewPatienToDeviceAssignmentsWindow.ShowDialog().Value)
                        {
                            return; // cancel
                        }
                    }
                }
                

                // Runs after the DataLayer has been disposed, with the files in tree order.
                AppCommands.ImportMonitoringFilesCommand.Execute(monitoringFilePreDefinitions);
            }
        }

        

        /// <summary>
        /// Reads the check box and calls ClearUsbStick through the dispatcher, so the handler can
        /// run on any thread. The stick is cleared only after a successful import with the box
        /// checked, and only SuccessfullyImportedFilePaths are passed. The dialog is closed with
        /// DialogResult true whether or not the import succeeded.
        /// </summary>
        private void DataImportCompleted(object sender, DataImportedEventArgs e)
        {
            if (e.ImportSuccessfull)
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
                {
                    if (clearUsbStickAfterImportCheckBox.IsChecked.Value)
                    {
                        monitoringFilesImporter.ClearUsbStick(e.SuccessfullyImportedFilePaths);
                    }
                }));
            }
            System.Threading.Thread setDialogResultThread = new System.Threading.Thread(SetDialogResultThreaded);
            setDialogResultThread.Start();
        }

        /// <summary>
        /// Polls Configuration.ImportDataProgressBarWindowClosed every 10 ms on a separate thread,
        /// so the dispatcher stays free in the meantime. Once the flag is true, setting
        /// DialogResult on the UI thread closes this dialog and runs the Closing handler.
        /// </summary>
        private void SetDialogResultThreaded()
        {
            while (!Configuration.ImportDataProgressBarWindowClosed)
            {
                System.Threading.Thread.Sleep(10);
            }

            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
            {
                this.DialogResult = true;
            }));
        }
    }
}
