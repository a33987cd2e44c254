/*
 * Shows a dialog where a user's new password is entered twice. The constructor looks up the user
 * name through the data layer and sizes the dialog to the main window. On OK, Validate runs first,
 * and only a valid entry is hashed and sent with the user ID through the change-password command.
 * DialogResult tells the caller whether a change was issued.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using ZalneZa.MobilityMonitoring.Commands;
using ZalneZa.MobilityMonitoring.Commands.Logical;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// Interaktionslogik für ChangePasswordWindow.xaml
    /// </summary>
    public partial class ChangePasswordWindow : Window
    {
        /// <summary>
        /// Border brush of the password box as loaded from XAML, kept so Validate can undo the red
        /// error border on every retry.
        /// </summary>
        private Brush standardBorderBrush = null;
        private Guid userId = Guid.Empty;

        public ChangePasswordWindow(Guid userId)
        {
            InitializeComponent();
            this.userId = userId;
            this.Owner = Configuration.MainWindow;
            // Read after InitializeComponent, because the password box does not exist before then.
            this.standardBorderBrush = this.passwortTextBox.BorderBrush;

            using (DataLayer dataLayer = new DataLayer())
            {
                // The lookup result is dereferenced directly, so the user ID must exist or the
                // constructor throws.
                this.userNameTextBlock.Text = dataLayer.GetUserByUserId(userId).UserName;

            }

            this.SetWindowHight();
        }

        private void SetWindowHight()
        {
            this.Height = Configuration.MainWindow.ActualHeight;
            this.Width = Configuration.MainWindow.ActualWidth;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.Validate())
            {
                // Only the hash leaves the dialog; the plain password stays in the PasswordBox.
                string hash = Configuration.HashPassword(this.passwortTextBox.Password);
                AppCommands.ChangePasswordCommand.Execute(new ChangePasswordCommandParameter()
                {
                    UserId = this.userId,
                    HashedPassword = hash
                });
                // Set only after the command has run; it closes the dialog and makes ShowDialog
                // return true.
                this.DialogResult = true;
            }
        }

        private bool Validate()
        {
            // Resets both borders first so red from an earlier failure does not stay after a
            // correct entry.
            this.passwortTextBox.BorderBrush = this.standardBorderBrush;
            this.repeatPasswortTextBox.BorderBrush = this.standardBorderBrush;

            // An empty first entry or a mismatched repeat, such as "abc" against "abd", fails; a
            // whitespace-only password passes.
            if (String.IsNullOrEmpty(this.passwortTextBox.Password) || this.passwortTextBox.Password != this.repeatPasswortTextBox.Password)
            {
                this.passwortTextBox.BorderBrush = new SolidColorBrush(Colors.Red);
                this.repeatPasswortTextBox.BorderBrush = new SolidColorBrush(Colors.Red);

                MessageBox.Show(
                    StringLib.NewUserWindow_passwordInvalid_message,
                    StringLib.NewUserWindow_passwordInvalid_caption,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);

                return false;

            }

            return true;
        }

        private void CancleButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

    }
}
