/*
 * Shows a message dialog with OK, an optional Cancel button and a "don't show again" check box.
 * The check box state is copied into DontShowThisMessageAgain when either button is pressed.
 * Callers read DialogResult for the choice and the property for the check box after ShowDialog
 * returns.
 */
namespace ZalneZa.MobilityMonitoring.Controls
{
    using System.Windows;

    /// <summary>
    /// Interaktionslogik für CheckBoxedDialogBox.xaml
    /// </summary>
    public partial class CheckBoxedDialogBox : Window
    {
        /// <summary>
        /// Owned by the main window; the check box text and its preset value stay as defined in
        /// XAML.
        /// </summary>
        public CheckBoxedDialogBox(string message, string caption, bool showCancelButton)
        {
            this.InitializeComponent();
            this.Owner = Configuration.MainWindow;
            this.messageTextBlock.Text = message;
            this.Title = caption;

            if (!showCancelButton)
            {
                this.cancelButton.Visibility = Visibility.Collapsed;
            }
        }

        public CheckBoxedDialogBox(
            Window owner,
            string message, 
            string caption, 
            bool showCancelButton, 
            string dontShowThisMessageAgainText,
            bool dontShowThisMessageAgainTextPresetValue)
        {
            this.InitializeComponent();
            // If WPF refuses the given owner with InvalidOperationException, the main window
            // becomes the owner instead.
            try
            {
                this.Owner = owner;

            }
            catch (System.InvalidOperationException)
            {
                this.Owner = Configuration.MainWindow;
            }
            this.messageTextBlock.Text = message;
            this.Title = caption;

            if (!showCancelButton)
            {
                this.cancelButton.Visibility = Visibility.Collapsed;
            }

            this.CheckBoxText.Text = dontShowThisMessageAgainText;
            this.dontShowThisMessageAgainCheckBox.IsChecked = dontShowThisMessageAgainTextPresetValue;
        }

        /// <summary>
        /// Only meaningful after a button click; until then it stays false, whatever the check box
        /// shows.
        /// </summary>
        public bool DontShowThisMessageAgain { get; set; }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so .Value requires the box not to be in its
            // indeterminate state.
            this.DontShowThisMessageAgain = this.dontShowThisMessageAgainCheckBox.IsChecked.Value;
            this.DialogResult = true;
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel also records the check box, so "don't show again" can hold for either answer.
            this.DontShowThisMessageAgain = this.dontShowThisMessageAgainCheckBox.IsChecked.Value;
            this.DialogResult = false;
        }
    }
}
