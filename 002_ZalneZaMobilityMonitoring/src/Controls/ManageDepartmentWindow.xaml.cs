/*
 * Dialog that creates a department or edits an existing one, with the mode chosen by whether
 * departmentId is Guid.Empty. In edit mode the constructor loads the current name and Active
 * Directory group into the text boxes. On OK a single DataLayer validates the name, checks that an
 * edited department still exists, runs AddDepartmentCommand or UpdateDepartmentCommand, and
 * reloads the caller's list box. Validation marks the name box red on failure and restores the
 * brush captured at construction. The group box copies the name box while the group text is
 * shorter.
 */
using ZalneZa.MobilityMonitoring.Commands.Logical;
using ZalneZa.MobilityMonitoring.MMStringLib;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZalneZa.MobilityMonitoring.Controls
{
    using static ZalneZa.MobilityMonitoring.Commands.AppCommands;

    /// <summary>
    /// Interaction logic for ManageDepartmentWindow.xaml
    /// </summary>
    public partial class ManageDepartmentWindow : Window
    {
        /// <summary>
        /// Captured after InitializeComponent so a red validation border can be reset to the
        /// original look.
        /// </summary>
        private Brush standardBorderBrush = null;
        /// <summary>
        /// Caller's list box; its ItemsSource is replaced after a save or when the edited
        /// department has vanished.
        /// </summary>
        private ListBox departmentsListBox = null;
        /// <summary>
        /// Guid.Empty means a new department; any other value is the id of the one being edited.
        /// </summary>
        private Guid departmentId = Guid.Empty;

        //-----------------Constructor------------
        public ManageDepartmentWindow(ListBox departmentsListBox, Guid departmentId)
        {
            this.departmentsListBox = departmentsListBox;
            this.departmentId = departmentId;

            InitializeComponent();
            Owner = Configuration.MainWindow;
            // Must follow InitializeComponent, because that call creates the text box.
            standardBorderBrush = departmentNameTextBox.BorderBrush;

            SetWindowHight();

            if (departmentId == Guid.Empty)
            {
                windowTitleTextBlock.Text = StringLib.ManageDepartmentWindow_windowTitle_new;
            }
            else
            {
                windowTitleTextBlock.Text = StringLib.ManageDepartmentWindow_windowTitle_edit;
                // fill the department information into controls
                using (var adal = new DataLayer())
                {
                    // GetDepartmentById is called once for each field. The group name may be null,
                    // and the null-conditional then skips Trim.
                    departmentNameTextBox.Text = adal.GetDepartmentById(departmentId).Name.Trim();
                    departmentADGroupTextBox.Text = adal.GetDepartmentById(departmentId).ActiveDirectoryGroupName?.Trim();
                }
            }
        }

        private void SetWindowHight()
        {
            Height = Configuration.MainWindow.ActualHeight;
            Width = Configuration.MainWindow.ActualWidth;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            using (var adal = new DataLayer())
            {
                // If validation fails, the window stays open and shows the marked field.
                if (Validate(adal))
                {
                    if (departmentId == Guid.Empty)
                    {
                        var addDepartmentCmdParam = new AddDepartmentCommandParameter
                        {
                            Name = departmentNameTextBox.Text.Trim(),
                            ActiveDirectoryGroupName = departmentADGroupTextBox.Text.Trim()
                        };
                        AddDepartmentCommand.Execute(addDepartmentCmdParam);
                    }
                    else
                    {
                        // check if department exsits; it could be deleted while this window is open
                        if (!adal.DepartmentExists(departmentId))
                        {
                            MessageBox.Show(StringLib.Database_ObjectNotFound_message, StringLib.Database_ObjectNotFound_caption,
                                MessageBoxButton.OK, MessageBoxImage.Error);
                            departmentsListBox.ItemsSource = adal.GetAllDepartments();
                            // The deleted department disappears from the caller's list, and the
                            // dialog closes with false.
                            DialogResult = false;
                            return;
                        }
                        var updatedDepartmentCmdParam = new UpdateDepartmentCommandParameter
                        {
                            DepartmentId = departmentId,
                            Name = departmentNameTextBox.Text.Trim(),
                            ActiveDirectoryGroupName = departmentADGroupTextBox.Text.Trim()
                        };
                        UpdateDepartmentCommand.Execute(updatedDepartmentCmdParam);
                    }
                    // manually refresh screen for smooth guey experience
                    departmentsListBox.ItemsSource = adal.GetAllDepartments();
                    // Reached only after a successful add or update.
                    DialogResult = true;
                }
            }
        }

        /// <summary>
        /// Checks for a duplicate name first, passing departmentId along with the trimmed name,
        /// then checks for an empty name. Only the duplicate case shows a message; an empty name
        /// just turns the border red.
        /// </summary>
        private bool Validate(DataLayer dal)
        {
            if (dal.DoesDepartmentNameExist(departmentNameTextBox.Text.Trim(), departmentId))
            {
                MessageBox.Show(StringLib.ManageDepartmentWindow_DepartmentNameExist_message, StringLib.ManageDepartmentWindow_DepartmentNameExist_caption,
                                MessageBoxButton.OK, MessageBoxImage.Warning);
                departmentNameTextBox.BorderBrush = new SolidColorBrush(Colors.Red);
                return false;
            }

            // Reset here so a red border from an earlier duplicate clears once the name no longer
            // clashes.
            departmentNameTextBox.BorderBrush = standardBorderBrush;

            // A whitespace-only name fails, since it is trimmed to empty.
            if (string.IsNullOrEmpty(departmentNameTextBox.Text.Trim()))
            {
                departmentNameTextBox.BorderBrush = new SolidColorBrush(Colors.Red);
                return false;
            }

            return true;
        }

        private void CancleButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void departmentNameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The name is copied while the group text is shorter. Typing "Ward" with an empty
            // group fills the group with "Ward". A longer group such as "Ward-Group-A" is kept as
            // it is, and shortening the name never shortens the group.
            if (departmentADGroupTextBox.Text.Length < departmentNameTextBox.Text.Length)
            {
                departmentADGroupTextBox.Text = departmentNameTextBox.Text;
            }
        }
    }
}
