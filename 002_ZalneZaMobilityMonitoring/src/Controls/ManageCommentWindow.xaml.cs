/*
 * Dialog that adds one dated comment for a patient. The constructor stores the patient id and the
 * parent CommentWindow, sizes itself to the main window, defaults the date to today and caps the
 * text length from Configuration.Settings. On OK it refuses a date that already has a comment,
 * sends the new comment through AddCommentCommand, then has the parent window redisplay its
 * comments before closing with a true result. A TextChanged handler undoes any edit that pushes
 * the text past the configured line count.
 */
using ZalneZa.MobilityMonitoring.Commands.Logical;
using ZalneZa.MobilityMonitoring.Controls.UIHelpers;
using ZalneZa.MobilityMonitoring.MMStringLib;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZalneZa.MobilityMonitoring.Controls
{
    using static ZalneZa.MobilityMonitoring.Commands.AppCommands;

    /// <summary>
    /// Interaction logic for ManageCommentWindow.xaml
    /// </summary>
    public partial class ManageCommentWindow : Window
    {
        /// <summary>
        /// Registered as a dependency property so XAML can bind to it; the default is Guid.Empty
        /// until the constructor sets it.
        /// </summary>
        public static readonly DependencyProperty PatientIdProperty = DependencyProperty.Register("PatientId", typeof(Guid),
            typeof(ManageCommentWindow), new UIPropertyMetadata(Guid.Empty));
        /// <summary>
        /// Starts as null, but the constructor always replaces it.
        /// </summary>
        public static readonly DependencyProperty MobilityToleranceConfigurationProperty =
            DependencyProperty.Register("MobilityToleranceConfiguration", typeof(MobilityToleranceConfiguration),
            typeof(ManageCommentWindow), new UIPropertyMetadata(null));

        /// <summary>
        /// Parent window whose list is refreshed after a comment is added.
        /// </summary>
        private CommentWindow commentWindow = null;

        //-----------------Constructor------------
        public ManageCommentWindow(Guid patientId, CommentWindow commentWindow)
        {
            PatientId = patientId;
            this.commentWindow = commentWindow;

            // The window starts with device settings and zero extra tolerance hours.
            MobilityToleranceConfiguration = new MobilityToleranceConfiguration
            {
                UseDeviceSettings = true,
                ToleranceHours = 0
            };

            InitializeComponent();
            // Owner and size come from Configuration.MainWindow, so the main window has to exist
            // before this dialog is built.
            Owner = Configuration.MainWindow;
            SetWindowHight();
            // Only the date part is used on OK, so the time of day here has no effect.
            datePicker.SelectedDate = DateTime.Now;
            descriptionTextBox.MaxLength = Configuration.Settings.maxCommentLength;
        }

        private void SetWindowHight()
        {
            Height = Configuration.MainWindow.ActualHeight;
            Width = Configuration.MainWindow.ActualWidth;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // With no date picked, the click does nothing and the window stays open.
            if (!datePicker.SelectedDate.HasValue)
            {
                return;
            }
            // Dropping the time makes the lookup and the stored date day-only, e.g. 14:30 on a day
            // becomes midnight of that day.
            DateTime selectedDate = datePicker.SelectedDate.Value.Date;

            // check if another comment exists for this date
            using (var adal = new DataLayer())
            {
                // A patient can have at most one comment per date; if one exists, a warning is
                // shown and the window stays open for another date.
                if (adal.GetComment(PatientId, selectedDate) != null)
                {
                    MessageBox.Show(StringLib.ManageCommentWindow_alreadyCommentOnThisDate_message,
                        StringLib.ManageCommentWindow_alreadyCommentOnThisDate_caption,
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }

            // Date is a local calendar date, while EditedOn is stamped in UTC.
            var addCommentCmdParam = new AddCommentCommandParameter
            {
                PatientId = PatientId,
                Description = descriptionTextBox.Text,
                Date = selectedDate,
                EditedOn = DateTime.UtcNow
            };

            AddCommentCommand.Execute(addCommentCmdParam);

            // manually refresh screen for smooth guey experience
            commentWindow.DisplayComments();

            // Setting DialogResult closes a dialog shown with ShowDialog.
            DialogResult = true;
        }

        private void CancleButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        public Guid PatientId
        {
            get { return (Guid)GetValue(PatientIdProperty); }
            set { SetValue(PatientIdProperty, value); }
        }

        public MobilityToleranceConfiguration MobilityToleranceConfiguration
        {
            get { return (MobilityToleranceConfiguration)GetValue(MobilityToleranceConfigurationProperty); }
            set { SetValue(MobilityToleranceConfigurationProperty, value); }
        }

        private void descriptionTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only edits that push LineCount above maxCommentLines are undone; edits within the
            // limit pass through unchanged.
            if (descriptionTextBox.LineCount > Configuration.Settings.maxCommentLines)
            {
                // Only the first change in the event is undone.
                TextChange change = e.Changes.FirstOrDefault();
                if (change != null)
                {
                    // remove the event temporarily during the changes to avoid infinite loops
                    descriptionTextBox.TextChanged -= descriptionTextBox_TextChanged;

                    // Cutting AddedLength characters at Offset restores the text from before the
                    // edit, e.g. a line break typed at offset 20 is removed again. Assigning Text
                    // raises TextChanged, which is why the handler is detached around this line.
                    descriptionTextBox.Text = descriptionTextBox.Text.Remove(change.Offset, change.AddedLength);
                    // Assigning Text moves the caret, so it is put back where the rejected
                    // insertion began.
                    descriptionTextBox.CaretIndex = change.Offset; // manually set the caret positon

                    // put back the event
                    descriptionTextBox.TextChanged += descriptionTextBox_TextChanged;
                }
            }
        }
    }
}
