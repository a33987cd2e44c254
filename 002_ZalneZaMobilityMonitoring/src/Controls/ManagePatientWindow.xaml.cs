using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZalneZa.MobilityMonitoring.Commands;
using ZalneZa.MobilityMonitoring.Commands.Logical;
using System.Globalization;
using ZalneZa.MobilityMonitoring.MMStringLib;
using System.Windows.Input;

namespace ZalneZa.MobilityMonitoring.Controls
{
    using static ZalneZa.MobilityMonitoring.Commands.AppCommands;

    public partial class ManagePatientWindow : Window
    {
        private DataLayer _dal;
        private static SolidColorBrush markupBrush = new SolidColorBrush(Colors.Red);
        private static SolidColorBrush defaultTextBrush = new SolidColorBrush(Colors.Black);
        private static SolidColorBrush defaultBoarderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFABADB3");
        public Patient Patient { get; private set; }
        private static System.Guid DummyDepartmentEntryToChooseOther = System.Guid.Empty;
        private static bool _extendingDepartmentComboboxList = false;

        public ManagePatientWindow()
        {
            InitializeComponent();
            // Configuration.MainWindow must already exist, because SetWindowHight also reads its
            // size.
            Owner = Configuration.MainWindow;
            Closed += ManagePatientWindow_Closed;


            //set default date-values for new patients (valid for CCC+-Version)
            birthdayDatePicker.SelectedDate = new DateTime(1940, 1, 1);
            // These defaults apply to new patients. PreparePatientData overwrites them only with
            // values the existing patient actually has.
            entryDateDatePicker.SelectedDate = DateTime.Now;

            _dal = new DataLayer();
        }

        private void ManagePatientWindow_Closed(object sender, EventArgs e)
        {
            // The DataLayer lives exactly as long as the window and is disposed when the window
            // closes.
            _dal.Dispose();
        }

        public void Initialize()
        {
            Initialize(null);
        }

        public void Initialize(Patient patient)
        {
            this.Patient = patient;
            PreparePatientData();
            SetWindowHight();
        }

        private void SetWindowHight()
        {
            //this is done, so that the very differently styled windows from other other Versions get the same size in the CCC+-Version as the MOBMON-Suite.
            Height = Configuration.MainWindow.ActualHeight;
            Width = Configuration.MainWindow.ActualWidth;
        }

        private void PreparePatientData()
        {
            TitleText.Text = StringLib.ManagePatientWindowTitleTextBlock_newPatient;
            if (Patient != null)
            {
                TitleText.Text = StringLib.ManagePatientWindowTitleTextBlock_updatePatient;

                if (!string.IsNullOrWhiteSpace(Patient.PatientNumber))
                    patientNumberTextBox.Text = Patient.PatientNumber.Trim();
                // Firstname and Lastname are trimmed without a null check, unlike PatientNumber.
                // They are expected to be non-null for stored patients.
                firstnameTextBox.Text = Patient.Firstname.Trim();
                lastnameTextBox.Text = Patient.Lastname.Trim();

                birthdayDatePicker.SelectedDate = Patient.BirthDate;

                if (Patient.EntryDate.HasValue)
                    entryDateDatePicker.SelectedDate = Patient.EntryDate;

                if (Patient.DischargeDate.HasValue)
                    dischargeDateDatePicker.SelectedDate = Patient.DischargeDate;

                List<Department> deps = _dal.GetDepartmentsByUserId(Configuration.CurrentlyLoggedInUserId);
                foreach (Department department in deps)
                {
                    // Sample departments are never offered as a target. When the patient itself is
                    // a sample, the combobox is disabled below.
                    if (department.DepartmentId != Configuration.SAMPLE_DEPARTMENT_ID)
                    {//In CCC there are usually several samples, however, these are only one ber department. When the Patient is a Sample then it is the only one in its department.
                        departmentCombobox.Items.Add(department);
                    }
                }

                //add a Item, that can be chosen to then be able to choose a foreign department. This is seperated from the others so that normal user do not accidentially add one themselves.
                departmentCombobox.Items.Insert(departmentCombobox.Items.Count, new Department { DepartmentId = DummyDepartmentEntryToChooseOther, Name = StringLib.ManagePatientWindow_DepartmentCombobox_SelectForeignDepartments });

                // The selection is a new object from the data layer, not one of the items added
                // above. Whether it matches a list entry therefore depends on how Department
                // compares.
                departmentCombobox.SelectedItem = _dal.GetDepartmentById(Patient.DepartmentId);
                if (Patient.DepartmentId == Configuration.SAMPLE_DEPARTMENT_ID)
                {
                    departmentCombobox.IsEnabled = false;
                }

                if (Patient.EditedOn.HasValue)
                    editedOnTextBlock.Text = Patient.EditedOn.Value.ToLocalTime().ToString("g", CultureInfo.CurrentCulture);
                if (Patient.EditedBy.HasValue)
                    editedByTextBlock.Text = Patient.User.UserName.Trim();
            }
            else
            {
                // For a new patient the list is bound through ItemsSource rather than Items. This
                // path never adds the foreign-department placeholder.
                departmentCombobox.ItemsSource = _dal.GetDepartmentsByUserId(Configuration.CurrentlyLoggedInUserId);
                IEnumerable<Department> sampleDepartmentSearchResult = (departmentCombobox.ItemsSource as List<Department>).Where(c => c.DepartmentId == Configuration.SAMPLE_DEPARTMENT_ID);
                // First() throws when the user has no sample department. The empty catch turns
                // that case into "nothing to remove".
                try
                {
                    (departmentCombobox.ItemsSource as List<Department>).Remove(sampleDepartmentSearchResult.First());
                }
                catch (Exception)
                {
                }
                departmentCombobox.SelectedIndex = 0;
                deletePatientButton.Visibility = Visibility.Collapsed;
            }

            //disable ok buttonif there are no departments to add the new patient into.
            if (departmentCombobox.Items.Count > 0)
            {
                Button_OK.IsEnabled = true;
            }
            else
            {
                Button_OK.IsEnabled = false;
            }

        }
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {

            //if it is attempted to update:
            if (Patient != null)
            {
                // The record may have been deleted in another window since this dialog opened. The
                // patient's existence is checked again before anything is validated or saved.
                if (!_dal.PatientExists(Patient.PatientId))//to guard against concurrency issues when being just updated in a different window.
                {
                    MessageBox.Show(StringLib.Database_ObjectNotFound_message, StringLib.Database_ObjectNotFound_caption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    DialogResult = true;//the main window calls the initialize function in this event that forces it to close.
                    return;
                }
            }

            // Every check runs even after one fails, so all invalid fields are marked in a single
            // pass. The only early exits are the deleted-patient and no-department cases.
            bool correctImput = true;

            //Reset BorderBrushes:
            patientNumberTextBox.BorderBrush = defaultBoarderBrush;
            lastnameTextBox.BorderBrush = defaultBoarderBrush;
            departmentCombobox.BorderBrush = defaultBoarderBrush;


            //Check whether the opperator has filled in at least one of the guaranteed necessary text boxes
            if (string.IsNullOrWhiteSpace(lastnameTextBox.Text) && string.IsNullOrWhiteSpace(patientNumberTextBox.Text))
            {
                correctImput = false;
                patientNumberTextBox.BorderBrush = markupBrush;
                lastnameTextBox.BorderBrush = markupBrush;
            }

            //check whether PatientNumber and name are unique
            bool patientNumberIsUnique = true;
            bool patientNameIsUnique = true;

            if (Patient == null)//if the patient is new
            {
                // Guid.Empty is passed as the id to exclude for a new patient. When editing, the
                // patient's own id is excluded so the record does not count as its own duplicate.
                patientNumberIsUnique = _dal.IsPatientNumberUnique(patientNumberTextBox.Text, Guid.Empty);
                patientNameIsUnique = _dal.IsPatientNameUnique(lastnameTextBox.Text, firstnameTextBox.Text, Guid.Empty);
            }
            else
            {
                patientNumberIsUnique = _dal.IsPatientNumberUnique(patientNumberTextBox.Text, Patient.PatientId);
                patientNameIsUnique = _dal.IsPatientNameUnique(lastnameTextBox.Text, firstnameTextBox.Text, Patient.PatientId);
            }

            if (!patientNumberIsUnique)
            {
                correctImput = false;
                patientNumberTextBox.BorderBrush = markupBrush;
                MessageBox.Show(StringLib.PatientNumberNotUnique_Message, StringLib.PatientNameNotUnique_Caption, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else if (!patientNameIsUnique && string.IsNullOrWhiteSpace(patientNumberTextBox.Text))
            {//patientNumberTextBox is checked so that the operator can have two identical patients if the PatientNumber is unique.
                correctImput = false;
                firstnameTextBox.BorderBrush = markupBrush;
                lastnameTextBox.BorderBrush = markupBrush;
                MessageBox.Show(StringLib.PatientNameNotUnique_Message, StringLib.PatientNameNotUnique_Caption, MessageBoxButton.OK, MessageBoxImage.Warning);
            }


            Department selectedDepartment = departmentCombobox.SelectedItem as Department;
            if (selectedDepartment == null || selectedDepartment.DepartmentId == DummyDepartmentEntryToChooseOther)
            {
                DepartmentTitle.Foreground = markupBrush;
                correctImput = false;
            }
            else if (!_dal.DepartmentExists(selectedDepartment.DepartmentId))
            {//to guard certain concurrency issues when the selected department have just been deleted in a different window.
                MessageBox.Show(StringLib.ManagePatientWindow_DepartmentNotFound_message, StringLib.ManagePatientWindow_DepartmentNotFound_caption, MessageBoxButton.OK, MessageBoxImage.Hand);
                correctImput = false;

                // The department list is reloaded after the selected department vanished, and the
                // user is asked to choose again.
                List<Department> departments = _dal.GetDepartmentsByUserId(Configuration.CurrentlyLoggedInUserId);
                if (departments.Count == 0)
                {
                    //this case cannot be reached from within the App because its not possible to delete departments that are still assigned to users.
                    DialogResult = false;  //The only remaining possibilty is that an operator changes on many machines the department of the user to whom the operator is logged in to, which does not make sense.
                    return;
                }
                if (departmentCombobox.ItemsSource == null)
                    departmentCombobox.Items.Clear();
                departmentCombobox.ItemsSource = departments;
                if (Patient == null)
                {//if a new patient was created
                    departmentCombobox.SelectedIndex = 0;
                }
                else
                {//if a patient was just updated
                    departmentCombobox.SelectedItem = _dal.GetDepartmentById(Patient.DepartmentId);
                }
            }


            //check whether EntryDate lower or equal to DischargeDate
            if (entryDateDatePicker.SelectedDate > dischargeDateDatePicker.SelectedDate)
            {
                correctImput = false;
                entryDateDatePicker.BorderBrush = markupBrush;
                dischargeDateDatePicker.BorderBrush = markupBrush;
            }

            if (!birthdayDatePicker.SelectedDate.HasValue)
            {
                correctImput = false;
                birthdayDatePicker.BorderBrush = markupBrush;
            }


            if (!correctImput)
                return;

            if (Patient == null)
            {
                CreateNewPatientCommandParameter prm = new CreateNewPatientCommandParameter
                {
                    PatientId = Guid.NewGuid(),
                    PatientNumber = patientNumberTextBox.Text,
                    Firstname = firstnameTextBox.Text,
                    Lastname = lastnameTextBox.Text,
                    BirthDate = birthdayDatePicker.SelectedDate.Value,
                    DepartmentId = selectedDepartment.DepartmentId,
                    EntryDate = entryDateDatePicker.SelectedDate,
                    DischargeDate = dischargeDateDatePicker.SelectedDate,
                    ShowMobilityToleranceWarning = true //warnings should by default be shown as the operator was creating a new patient.
                };
                CreateNewPatientCommand.Execute(prm);
                // The created patient is reloaded by the id generated above, so callers get the
                // stored record through the Patient property.
                Patient = _dal.GetPatientByPatientId(prm.PatientId);// giving the PreparPatientData-Method all the information of the created sample.
            }
            else
            {
                UpdatePatientCommandParameter prm = new UpdatePatientCommandParameter
                {
                    PatientId = Patient.PatientId,
                    PatientNumber = patientNumberTextBox.Text,
                    Firstname = firstnameTextBox.Text,
                    Lastname = lastnameTextBox.Text,
                    BirthDate = birthdayDatePicker.SelectedDate.Value,
                    DepartmentId = selectedDepartment.DepartmentId,
                    EntryDate = entryDateDatePicker.SelectedDate,
                    DischargeDate = dischargeDateDatePicker.SelectedDate
                };
                UpdatePatientCommand.Execute(prm);
            }
            DialogResult = true;
        }

        private void CancleButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter submits the dialog through the same validation path as the OK button. The call
            // goes straight to the handler and does not check whether Button_OK is enabled.
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                e.Handled = true;//this is neccesssary so that only the isEnabled of the button of this window are checked.
                OkButton_Click(null, null);
            }
        }

        private void deletePatientButton_Click(object sender, RoutedEventArgs e)
        {
            PatientIdAndItemsControlCommandParameter prm = new PatientIdAndItemsControlCommandParameter
            {
                PatientId = Patient.PatientId,
            };
            if (DeletePatientCommand.CanExecute(prm))
            {
                DeletePatientCommand.Execute(prm);
            }
            // The dialog closes only if the patient is really gone. If the delete command did not
            // remove it, the window stays open.
            if (!_dal.PatientExists(Patient.PatientId))
            {
                DialogResult = true;//this gives the signal to mainWindow.xaml.cs to delete the Patient and close the windows.
            }
        }

        /// <summary>
        /// When the user confirms the warning, the placeholder entry is renamed and moved to index
        /// 0. Setting SelectedIndex to 0 re-enters this handler, and
        /// _extendingDepartmentComboboxList makes that nested call return early. The flag is
        /// static, so it is shared by every open instance of this window until the reset at the
        /// end.
        /// </summary>
        private void departmentCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DepartmentTitle.Foreground = defaultTextBrush;
            Department selectedDepartment = departmentCombobox.SelectedItem as Department;
            if (selectedDepartment == null || _extendingDepartmentComboboxList)
                return;
            if (selectedDepartment.DepartmentId == DummyDepartmentEntryToChooseOther)
            {
                if (MessageBox.Show(this, StringLib.ManagePatientWindow_DepartmentCombobox_WarningAboutAssigningPatientToForeignDepartment, StringLib.MessageBoxTitle_ImportantNote, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                {
                    _extendingDepartmentComboboxList = true;
                    selectedDepartment.Name = StringLib.ManagePatientWindow_DepartmentCombobox_ChooseNowFromAllDepartments;
                    departmentCombobox.Items.Remove(selectedDepartment);
                    departmentCombobox.Items.Insert(0, selectedDepartment);
                    departmentCombobox.SelectedIndex = 0;
                    // Only departments not already in the list are appended, and the sample
                    // department is never appended. The placeholder stays at the top with
                    // Guid.Empty, so it still fails the check in OkButton_Click if it is left
                    // selected.
                    foreach (Department department in _dal.GetDepartments())
                    {
                        if (department.DepartmentId == Configuration.SAMPLE_DEPARTMENT_ID)
                            continue;//NOT ALLOWED TO CHANGE A PATIENTS DEPARTMENT TO THE SAMPLE-DEPARTMENT!!

                        bool itemAlreadyExistsinCombobox = false;
                        foreach (object obj in departmentCombobox.Items)
                        {
                            if ((obj as Department).DepartmentId == department.DepartmentId)
                            {
                                itemAlreadyExistsinCombobox = true;
                                break;
                            }
                        }
                        if (itemAlreadyExistsinCombobox)
                        {
                            continue;
                        }
                        departmentCombobox.Items.Add(department);
                    }
                }
                else
                {
                    // If the warning is cancelled, the selection goes back to the patient's stored
                    // department. This relies on Patient being set, because the placeholder entry
                    // is only added in the edit path of PreparePatientData.
                    departmentCombobox.SelectedItem = _dal.GetDepartmentById(Patient.DepartmentId);
                }
            }
            // Reset after the list has been extended. It is also reached when the placeholder was
            // not chosen, so the flag never stays true beyond one call.
            _extendingDepartmentComboboxList = false;
        }
    }
}
