/*
 * Toolbar button that opens the live view through the shared command and shows a badge summarising
 * the current alarm state. The badge is driven by three dependency properties (colour, visibility
 * and message), which SetCurrentErrorCount always sets together. Server or receiver failures take
 * priority over alarms, and alarms take priority over errors. SetSelected highlights the button
 * after first asking the main window to clear all toolbar buttons.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using ZalneZa.MobilityMonitoring.Commands;
using ZalneZa.MobilityMonitoring.Commands.Logical;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Controls {
    /// <summary>
    /// Interaktionslogik für LiveViewButton.xaml
    /// </summary>
    public partial class LiveViewButton : UserControl {
        /// <summary>
        /// Registered as a dependency property so the UI can react to changes; the constructor and
        /// SetSelected(false) set it transparent, and SetSelected(true) sets the highlight brush.
        /// </summary>
        public static readonly DependencyProperty BorderBackgroundColorProperty = DependencyProperty.Register("BorderBackgroundColor", typeof(SolidColorBrush),
                                                                                                               typeof(LiveViewButton), new UIPropertyMetadata(null));
        /// <summary>
        /// Badge text, made of a count followed by the singular or plural word, or the error
        /// message. It is empty when nothing is reported.
        /// </summary>
        public static readonly DependencyProperty AlarmMessageProperty = DependencyProperty.Register("AlarmMessage", typeof(string), typeof(LiveViewButton), new UIPropertyMetadata(null));
        /// <summary>
        /// The metadata default is Hidden, so the badge stays hidden until the first
        /// SetCurrentErrorCount call.
        /// </summary>
        public static readonly DependencyProperty AlarmVisibilityProperty = DependencyProperty.Register("AlarmVisibility", typeof(Visibility), typeof(LiveViewButton),
                                                                                                        new UIPropertyMetadata(Visibility.Hidden));
        /// <summary>
        /// Red for alarms and server or receiver errors, a separately parsed colour for errors, and
        /// transparent when the badge is hidden.
        /// </summary>
        public static readonly DependencyProperty AlarmColorProperty = DependencyProperty.Register("AlarmColor", typeof(SolidColorBrush), typeof(LiveViewButton),
                                                                                                    new UIPropertyMetadata(null));


        public LiveViewButton() {
            // Starts in the unselected look, the same brush that SetSelected(false) applies.
            BorderBackgroundColor = new SolidColorBrush(Colors.Transparent);
            InitializeComponent();
        }

        public void SetSelected(bool isSelected) {
            if (isSelected) {
                // The toolbar buttons are cleared before this button's own brush is set, so a
                // reset that includes this button cannot undo the new highlight.
                Configuration.MainWindow.UnselectAllToolbarButtons();
                BorderBackgroundColor = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#FFFDEEB3")));
            } else {
                BorderBackgroundColor = new SolidColorBrush(Colors.Transparent);
            }
        }

        public SolidColorBrush BorderBackgroundColor {
            get { return (SolidColorBrush)GetValue(BorderBackgroundColorProperty); }
            set { SetValue(BorderBackgroundColorProperty, value); }
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            // The click does nothing while the command reports that it cannot run; CanExecute is
            // queried with null, while Execute receives true.
            if (AppCommands.OpenLiveViewCommand.CanExecute(null)) {
                AppCommands.OpenLiveViewCommand.Execute(true);
            }
        }

        /// <summary>
        /// Precedence: serverOrReceiverErrorOccurred wins regardless of the counts, then any alarm,
        /// then any error. For example, (2, 5, false) shows red with "2 " plus the plural alarm
        /// text and ignores the five errors. (0, 1, false) shows the error colour with "1 " plus
        /// the singular error text. (0, 0, false), and any negative counts, fall to the hidden
        /// branch.
        /// </summary>
        public void SetCurrentErrorCount(int currentlyActiveAlarms, int currentlyActiveErrors, bool serverOrReceiverErrorOccurred) {
            if (serverOrReceiverErrorOccurred) {
                AlarmColor = new SolidColorBrush(Colors.Red);
                AlarmVisibility = Visibility.Visible;
                AlarmMessage = StringLib.LiveViewError_MenuButtonMessage;
            }
            else if (currentlyActiveAlarms > 0) {
                // The singular and plural branches differ only in the text appended after the
                // count.
                if (currentlyActiveAlarms == 1) {
                    AlarmColor = new SolidColorBrush(Colors.Red);
                    AlarmVisibility = Visibility.Visible;
                    AlarmMessage = currentlyActiveAlarms.ToString() + " " + StringLib.LiveViewButton_alarmesCount_single;
                }
                else {
                    AlarmColor = new SolidColorBrush(Colors.Red);
                    AlarmVisibility = Visibility.Visible;
                    AlarmMessage = currentlyActiveAlarms.ToString() + " " + StringLib.LiveViewButton_alarmesCount_multiple;
                }
            }


            else if (currentlyActiveErrors > 0) {
                if (currentlyActiveErrors == 1) {
                    AlarmColor = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#FEC00F")));
                    AlarmVisibility = Visibility.Visible;
                    AlarmMessage = currentlyActiveErrors.ToString() + " " + StringLib.LiveViewButton_errorsCount_single;
                } else {
                    AlarmColor = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#FEC00F")));
                    AlarmVisibility = Visibility.Visible;
                    AlarmMessage = currentlyActiveErrors.ToString() + " " + StringLib.LiveViewButton_errorsCount_multiple;
                }
            } else {
                // All three properties are reset here so that no stale colour or message remains
                // when the badge is next shown.
                AlarmColor = new SolidColorBrush(Colors.Transparent);
                AlarmVisibility = Visibility.Hidden;
                AlarmMessage = string.Empty;
            }
        }
        public string AlarmMessage {
            get { return (string)GetValue(AlarmMessageProperty); }
            set { SetValue(AlarmMessageProperty, value); }
        }
        public Visibility AlarmVisibility {
            get { return (Visibility)GetValue(AlarmVisibilityProperty); }
            set { SetValue(AlarmVisibilityProperty, value); }
        }
        public SolidColorBrush AlarmColor {
            get { return (SolidColorBrush)GetValue(AlarmColorProperty); }
            set { SetValue(AlarmColorProperty, value); }
        }
    }
}
