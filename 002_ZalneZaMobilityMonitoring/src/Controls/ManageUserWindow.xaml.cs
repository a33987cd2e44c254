/*
 * Dialog that creates a new user or edits an existing one: name, UI culture, an optional password
 * and department memberships. The constructor loads the user (when a non-empty id is given) and
 * the department list from a DataLayer that the window owns and disposes when it closes. On OK,
 * Validate checks the inputs first. The user is then created through a command or updated in
 * place, and department memberships are compared with the database and changed through add and
 * remove commands. A single SaveChanges follows, and then the caller's user list is refreshed; a
 * Guid.Empty userId marks the new-user case throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZalneZa.MobilityMonitoring.Controls.UIHelpers;
using ZalneZa.MobilityMonitoring.Commands;
using ZalneZa.MobilityMonitoring.Commands.Logical;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// Interaction logic for ManageUserWindow.xaml
    /// </summary>
    public partial class ManageUserWindow : Window
    {
        private bool editExisting;
        /// <summary>
        /// List in the calling window whose ItemsSource is replaced with the refreshed user list
        /// after a successful save.
        /// </summary>
        private ListBox usersListBox = null;
        private bool usePasswords = false;
        private DataLayer _dal;
        /// <summary>
        /// Border brush of the name box, captured at construction; Validate uses it to clear
        /// earlier red error highlighting on every input.
        /// </summary>
        private Brush standardBorderBrush = null;
        /// <summary>
        /// Guid.Empty means a new user is being created; OkButton_Click assigns a fresh id before
        /// writing, so from then on it names the stored user.
        /// </summary>
        private Guid userId = Guid.Empty;

        public ManageUserWindow(ListBox usersListBox, bool usePasswords, Guid userId, bool editExisting)
            : base()
        {
            this.InitializeComponent();
            this.usersListBox = usersListBox;
            this.usePasswords = usePasswords;
            this.userId = userId;
            this.editExisting = editExisting;
            this.Closed += new EventHandler(onClosed);
            this.Owner = Configuration.MainWindow;
            // Captured before any validation can turn the border red, so it holds the box's normal
            // look.
            this.standardBorderBrush = this.userNameTextBox.BorderBrush;

            this.SetWindowHight();
            // Must exist before DisplayDepartments and the user lookup below, since both query it.
            this._dal = new DataLayer();

            # region Initialiseren der GUI-Komponenten

            // Without password login, both password rows collapse to zero height and the grid is
            // fixed at 300 units high.
            if (!this.usePasswords)
            {
                this.mainGrid.Height = 300;
                this.passwordRow.Height = new GridLength(0);
                this.repeatPasswordRow.Height = new GridLength(0);
            }
            // Relies on userId having been assigned above to decide whether the user's current
            // memberships are preselected.
            this.DisplayDepartments();

            if (userId != Guid.Empty)
            {
                this.TitleText.Text = StringLib.NewUserWindow_windowtitle_edit;
                User user = _dal.GetUserByUserId(userId);
                this.userNameTextBox.Text = user.UserName.Trim();
                string culture = user.Culture.Trim();
                // Maps the stored culture to a combo box position; OK reads the culture back from
                // the selected item's Tag, so each index must point at the item with the same
                // culture. A culture not listed here leaves the combo's selection as it was.
                switch (culture)
                {
                    case "de-DE":
                        this.cultureComboBox.SelectedIndex = 0;
                        break;
                    case "en-US":
                        this.cultureComboBox.SelectedIndex = 1;
                        break;
                    case "fr-FR":
                        this.cultureComboBox.SelectedIndex = 2;
                        break;
                    case "da-DK":
                        this.cultureComboBox.SelectedIndex = 3;
                        break;
                    case "it-IT":
                        this.cultureComboBox.SelectedIndex = 4;
                        break;
                    case "nb-NO":
                        this.cultureComboBox.SelectedIndex = 5;
                        break;
                    case "sv-SE":
                        this.cultureComboBox.SelectedIndex = 6;
                        break;
                    case "es-ES":
                        this.cultureComboBox.SelectedIndex = 7;
                        break;
                }
            }
            else
            {
                this.TitleText.Text = StringLib.NewUserWindow_windowtitle_new;
                List<Department> departments = this._dal.GetAllDepartments();
            }
            # endregion

        }

        /// <summary>
        /// Both OK and Cancel set DialogResult, which closes the window, so the data layer is
        /// released on either path.
        /// </summary>
        private void onClosed(object sender, EventArgs e)
        {
            this._dal.Dispose();
        }

        /// <summary>
        /// Builds one checkbox entry per department; when editing, an entry is preselected if the
        /// user already belongs to it, and for a new user none are.
        /// </summary>
        private void DisplayDepartments()
        {
            List<AgregatedDepartment> allDepartments = new List<AgregatedDepartment>();
            if (this.userId != Guid.Empty)  // Nutzer wird bearbeitet
            {
                List<Department> allDepartmentsDbo = this._dal.GetAllDepartments();
                List<Department> selectedDepartments = this._dal.GetDepartmentsByUserId(this.userId);
                foreach (Department currentDepartment in allDepartmentsDbo)
                {
                    allDepartments.Add(new AgregatedDepartment()
                    {
                        DepartmentId = currentDepartment.DepartmentId,
                        Name = currentDepartment.Name.Trim(),
                        SelectedByUser = selectedDepartments.Where(c => c.DepartmentId == currentDepartment.DepartmentId).Any()
                    });
                }
            }
            else // Nutzer wird neu angelegt.
            {
                List<Department> allDepartmentsDbo = this._dal.GetAllDepartments();
                foreach (Department currentDepartment in allDepartmentsDbo)
                {
                    allDepartments.Add(new AgregatedDepartment()
                    {
                        DepartmentId = currentDepartment.DepartmentId,
                        Name = currentDepartment.Name.Trim(),
                        SelectedByUser = false
                    });
                }
            }
            // Selected departments sort first, since OrderByDescending puts true above false, and
            // the stable sort keeps database order within each group. ToList matters: Validate and
            // OkButton_Click read ItemsSource back with an "as List<AgregatedDepartment>" cast,
            // which would give null for an unmaterialised query.
            this.departmentsItemControl.ItemsSource = allDepartments.OrderByDescending(c => c.SelectedByUser).ToList();

        }

        /// <summary>
        /// Makes the dialog the same size as the main window at the moment it opens.
        /// </summary>
        private void SetWindowHight()
        {
            this.Height = Configuration.MainWindow.ActualHeight;
            this.Width = Configuration.MainWindow.ActualWidth;
        }

        /// <summary>
        /// Does nothing unless Validate passes; otherwise it writes the user, syncs department
        /// memberships, saves once and closes the dialog.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.Validate(this.editExisting))
            {
                // Bei neuen Nutzern muss der Nutzer zunächst in die Datenbank geschrieben werden, damit danach die Abteilungen zugeordnet werden können
                if (this.userId == Guid.Empty)
                {
                    // The new id is stored in the field so that the department commands below
                    // target the freshly created user.
                    this.userId = Guid.NewGuid();
                    string hashedPassword = "";
                    // Without password login, a random Guid is hashed and then discarded, so the
                    // account still gets a password value.
                    if (!this.usePasswords)
                        hashedPassword = Configuration.HashPassword(Guid.NewGuid().ToString());
                    else
                        hashedPassword = Configuration.HashPassword(this.passwortTextBox.Password);

                    // New users start activated and non-admin, with display and import defaults
                    // copied from the global settings.
                    User user = new User()
                    {
                        UserId = userId,
                        UserName = this.userNameTextBox.Text,
                        Password = hashedPassword,
                        Culture = ((ComboBoxItem)this.cultureComboBox.SelectedItem).Tag.ToString(),
                        Activated = true,
                        IsAdmin = false,
                        DisplayStartHour = _dal.Settings.DisplayStartHour,
                        DisplayTimeSpan = _dal.Settings.DisplayTimeSpan,
                        ShowSmallChangeOfPosition = _dal.Settings.ShowSmallChangeOfPosition,
                        ClearUsbStickAfterImportDefault = _dal.Settings.ClearUsbStickAfterImportDefault
                    };

                    // The PDF directory is copied, trimmed, only when the setting holds text other
                    // than whitespace.
                    if (!String.IsNullOrWhiteSpace(_dal.Settings.InitialPdfSaveDirectory))
                        user.InitialPdfSaveDirectory = _dal.Settings.InitialPdfSaveDirectory.Trim();

                    AppCommands.CreateNewUserCommand.Execute(user);
                }
                else
                {
                    // Nothing is saved in this branch; the SaveChanges after the department loop
                    // is the one write for this dialog.
                    User user = this._dal.GetUserByUserId(this.userId);
                    user.UserName = this.userNameTextBox.Text;
                    // An empty password box while editing means the current password stays;
                    // Validate has already rejected a non-empty mismatch.
                    if (this.usePasswords && !String.IsNullOrEmpty(this.passwortTextBox.Password))
                    {
                        ChangePasswordCommandParameter param = new ChangePasswordCommandParameter()
                        {
                            HashedPassword = Configuration.HashPassword(this.passwortTextBox.Password),
                            UserId = this.userId
                        };
                        AppCommands.ChangePasswordCommand.Execute(param);
                    }
                    user.Culture = ((ComboBoxItem)this.cultureComboBox.SelectedItem).Tag.ToString();
                    Logger.Log(LogType.User, "Settings of user '" + user.UserName.Trim() + "' ("+user.UserId.ToString()+") were changed.");
                    //hier kein SavChanges()
                }

                // Nun müssen die passenden Abteilungen hinzugefügt und entfernt werden.
                List<Department> previouslyAssignedDepartments = this._dal.GetDepartmentsByUserId(this.userId);

                List<AgregatedDepartment> assignedDepartments = this.departmentsItemControl.ItemsSource as List<AgregatedDepartment>;

                foreach (AgregatedDepartment ad in assignedDepartments)
                {
                    // Only departments whose checkbox state differs from the database produce a
                    // command. For example, with {A,B} previously assigned and {B,C} now checked,
                    // C is added, A is removed and B is left alone.
                    if (ad.SelectedByUser != previouslyAssignedDepartments.Where(c => c.DepartmentId == ad.DepartmentId).Any())
                    {
                        if (ad.SelectedByUser)
                        {
                            AppCommands.AddUserToDepartmentCommand.Execute(new AddUserToDepartmentCommandParameter()
                            {
                                UserId = this.userId,
                                DepartmentId = ad.DepartmentId
                            });
                        }
                        else
                        {
                            AppCommands.RemoveUserFromDepartmentCommand.Execute(new RemoveUserFromDepartmentCommandParameter()
                            {
                                UserId = this.userId,
                                DepartmentId = ad.DepartmentId
                            });
                        }
                    }
                }
                // Persists the edits made on the loaded user together with whatever the commands
                // above left pending.
                this._dal.DataEntities.SaveChanges();

                // Reloads the caller's list so a renamed or newly created user shows up
                // immediately.
                this.usersListBox.ItemsSource = this._dal.AllLocalUsers;

                // Setting DialogResult closes the window and makes ShowDialog return true to the
                // caller.
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Runs the checks in order (name present, name unique, password, departments) and returns
        /// false at the first failure after marking the offending input red.
        /// </summary>
        private bool Validate(bool editExisting)
        {
            // Clears highlighting from any earlier failed attempt before checking again.
            this.userNameTextBox.BorderBrush = this.standardBorderBrush;
            this.passwortTextBox.BorderBrush = this.standardBorderBrush;
            this.repeatPasswortTextBox.BorderBrush = this.standardBorderBrush;
            this.departmentsItemControl.BorderBrush = this.standardBorderBrush;
            this.departmentsItemControl.BorderThickness = new Thickness(0);

            if (String.IsNullOrEmpty(this.userNameTextBox.Text))
            {
                this.userNameTextBox.BorderBrush = new SolidColorBrush(Colors.Red);
                return false;
            }

            // An existing name is accepted only when it belongs to the user being edited. An
            // InvalidOperationException from the lookup is swallowed, and the name then counts as
            // valid.
            try
            {
                User existingUser = this._dal.GetUserByName(this.userNameTextBox.Text);
                if (existingUser != null)
                {
                    if (existingUser.UserId != this.userId)
                    {
                        this.userNameTextBox.BorderBrush = new SolidColorBrush(Colors.Red);
                        return false;
                    }
                }
            }
            catch (InvalidOperationException)
            { }

            // When editing, both boxes left empty means the password stays and this passes, but
            // "abc" with an empty repeat fails. A new user fails on an empty or mismatched
            // password. Without password login the whole block is skipped.
            if (this.usePasswords && (String.IsNullOrEmpty(this.passwortTextBox.Password) || this.passwortTextBox.Password != this.repeatPasswortTextBox.Password))
            {
                bool invalidInput = false;

                if (this.userId != Guid.Empty && !String.IsNullOrEmpty(this.passwortTextBox.Password) && this.passwortTextBox.Password != this.repeatPasswortTextBox.Password)
                {
                    //Password should be changed, but there is something seriously wrong with the input
                    invalidInput = true;
                }

                if (this.userId == Guid.Empty && (String.IsNullOrEmpty(this.passwortTextBox.Password) || this.passwortTextBox.Password != this.repeatPasswortTextBox.Password))
                {
                    //No password is provided although a new user should be created
                    invalidInput = true;
                }


                if (invalidInput)
                {
                    this.passwortTextBox.BorderBrush = new SolidColorBrush(Colors.Red);
                    this.repeatPasswortTextBox.BorderBrush = new SolidColorBrush(Colors.Red);
                    MessageBox.Show(StringLib.NewUserWindow_passwordInvalid_message, StringLib.NewUserWindow_passwordInvalid_caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
            }

            // At least one department must be selected, and every selected one must still exist in
            // the database.
            List<AgregatedDepartment> assignedDepartments = this.departmentsItemControl.ItemsSource as List<AgregatedDepartment>;

            bool departmentSelected = false;

            foreach (AgregatedDepartment ad in assignedDepartments)
            {
                if (ad.SelectedByUser)
                {
                    departmentSelected = true;
                    // A department may have been deleted after the list was loaded. The first such
                    // selection aborts validation and reloads the list from the database, which
                    // discards the unsaved checkbox changes.
                    if (!this._dal.DepartmentExists(ad.DepartmentId))
                    {
                        MessageBox.Show(StringLib.ManageUserWindow_DepartmentNotFound_message, StringLib.ManageUserWindow_DepartmentNotFound_caption, MessageBoxButton.OK, MessageBoxImage.Error);
                        this.departmentsItemControl.BorderBrush = new SolidColorBrush(Colors.Red);
                        this.departmentsItemControl.BorderThickness = new Thickness(1);
                        this.DisplayDepartments();
                        return false;
                    }
                }
            }

            // With nothing checked, the department area gets a visible red one-unit border, since
            // its normal thickness is zero.
            if (!departmentSelected)
            {
                this.departmentsItemControl.BorderBrush = new SolidColorBrush(Colors.Red);
                this.departmentsItemControl.BorderThickness = new Thickness(1);
                MessageBox.Show(StringLib.NewUserWindow_nodepartmentselected_message, StringLib.NewUserWindow_nodepartmentselected_caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Closes the dialog without writing anything; ShowDialog returns false.
        /// </summary>
        private void CancleButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
