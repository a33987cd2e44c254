/*
 * Modal dialog for picking a monitoring tolerance of 1 to 5 hours, or 0 for the device setting.
 * The caller constructs it, calls Initialize to choose the optional controls and the starting
 * radio button, shows it, then reads GetConfiguredMobilityToleranceHour. Save and Display both
 * close with a true result, and Cancel closes with false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// Interaction logic for ManageMonitoringToleranceWindow.xaml
    /// </summary>
    public partial class ManageMonitoringToleranceWindow : Window
    {
        public ManageMonitoringToleranceWindow()
        {
            InitializeComponent();
            // The window is sized in Initialize rather than here.
            Owner = Configuration.MainWindow;
        }

        /// <summary>
        /// Must be called before the window is shown, since it sets the size and the starting
        /// selection.
        /// </summary>
        public void Initialize(bool showDeviceOption, bool showDisplayButton, int? predefinedMobilityTolerance)
        {
            SetWindowHight();

            if (showDeviceOption)
            {
                toleranceDeviceStackPanel.Visibility = Visibility.Visible;
            }
            else
            {
                toleranceDeviceStackPanel.Visibility = Visibility.Collapsed;
            }

            if (showDisplayButton)
            {
                displayButton.Visibility = Visibility.Visible;
            }
            else
            {
                displayButton.Visibility = Visibility.Collapsed;
            }

            // Null and 0 both select the device option, and 1 to 5 select the matching hour
            // button.
            if (predefinedMobilityTolerance.HasValue)
            {
                if (predefinedMobilityTolerance.Value != 0)
                {
                    // Any other value, e.g. 6 or -1, throws before any radio button is checked.
                    if (predefinedMobilityTolerance == 1)
                        tolerance1hRadioButton.IsChecked = true;
                    else if (predefinedMobilityTolerance == 2)
                        tolerance2hRadioButton.IsChecked = true;
                    else if (predefinedMobilityTolerance == 3)
                        tolerance3hRadioButton.IsChecked = true;
                    else if (predefinedMobilityTolerance == 4)
                        tolerance4hRadioButton.IsChecked = true;
                    else if (predefinedMobilityTolerance == 5)
                        tolerance5hRadioButton.IsChecked = true;
                    else
                        throw new Exception("Error in ManageMonitoringToleranceWindow: predefined mobility tolerance of " +
                            predefinedMobilityTolerance + " is invalid. It has to be from 1 to 5.");
                }
                else
                {
                    toleranceDeviceRadioButton.IsChecked = true;
                }
            }
            else
            {
                toleranceDeviceRadioButton.IsChecked = true;
            }
        }

        private void SetWindowHight()
        {
            Height = Configuration.MainWindow.ActualHeight;
            Width = Configuration.MainWindow.ActualWidth;
        }

        /// <summary>
        /// Checks from 5 hours downward and returns the first checked button. It returns 0 when no
        /// hour button is checked, which is the case when the device option is selected.
        /// IsChecked.Value throws if a button's IsChecked is null.
        /// </summary>
        public int GetConfiguredMobilityToleranceHour()
        {
            if (tolerance5hRadioButton.IsChecked.Value)
                return 5;
            else if (tolerance4hRadioButton.IsChecked.Value)
                return 4;
            else if (tolerance3hRadioButton.IsChecked.Value)
                return 3;
            else if (tolerance2hRadioButton.IsChecked.Value)
                return 2;
            else if (tolerance1hRadioButton.IsChecked.Value)
                return 1;
            else
                return 0;
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// Same result as Save, so DialogResult alone does not tell the two buttons apart.
        /// </summary>
        private void displayButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
