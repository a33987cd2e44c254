/*
 * Shows a confirmation dialog listing proposed patient-to-device pairings. The operator accepts
 * with OK or Return, or rejects with Cancel, and the caller reads the choice from DialogResult.
 * Each NewPatienToDeviceAssignment item supplies the display strings for its row. The patient name
 * is built by the shared name converter, and the device ID is cut into a prefix and a last segment
 * so the view can show them separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ZalneZa.MobilityMonitoring.Converters;

namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// Interaktionslogik für CheckNewPatienToDeviceAssignmentsWindow.xaml
    /// </summary>
    public partial class CheckNewPatienToDeviceAssignmentsWindow : Window
    {
        /// <summary>
        /// The list is bound directly as the items source; the dialog neither copies nor changes
        /// it.
        /// </summary>
        public CheckNewPatienToDeviceAssignmentsWindow(List<NewPatienToDeviceAssignment> newPatienToDeviceAssignment)
        {
            InitializeComponent();
            this.Owner = Configuration.MainWindow;
            // Takes the main window's current rendered size so the dialog covers it.
            this.SetWindowHight();
            this.newPatienToDeviceAssignmentItemsControl.ItemsSource = newPatienToDeviceAssignment;
        }

        private void SetWindowHight()
        {
            this.Height = Configuration.MainWindow.ActualHeight;
            this.Width = Configuration.MainWindow.ActualWidth;
        }

        private void CancleButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                // Marked handled so Return does not also reach a focused control, then treated
                // like an OK click.
                e.Handled = true;
                this.OkButton_Click(null, null);
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

    }

    public class NewPatienToDeviceAssignment
    {
        public Patient Patient { get; set; }

        public string DeviceId { get; set; }

        public string PatientName
        {

            get
            {

                // Passes first name, last name and patient number to the multi-value converter in
                // that order; Patient must be set.
                return (string)new PatientFirstnameAndLastnameConverter().Convert(
                    new object[] { this.Patient.Firstname, this.Patient.Lastname, this.Patient.PatientNumber },
                    typeof(String),
                    null,
                    null);

            }
       
        }

        /// <summary>
        /// Splits on underscores if the ID has one, otherwise on dots, and always joins with dots;
        /// for example, both "A_B_C" and "A.B.C" give "A.B.".
        /// </summary>
        public string DeviceIdFirstPart
        {
            get
            {
                if (this.DeviceId.Contains("_"))
                {
                    return this.DeviceId.Split("_".ToCharArray())[0] + "." 
                        + this.DeviceId.Split("_".ToCharArray())[1] + ".";
                }
                else
                {
                    return this.DeviceId.Split(".".ToCharArray())[0] + "."
                        + this.DeviceId.Split(".".ToCharArray())[1] + ".";
                }
                
            }
        }

        /// <summary>
        /// Takes the third segment under the same separator rule, so "A_B_C" gives "C"; the ID
        /// needs at least three segments or the indexing throws.
        /// </summary>
        public string DeviceIdLastPart
        {
            get
            {
                if (this.DeviceId.Contains("_"))
                {
                    return this.DeviceId.Split("_".ToCharArray())[2];
                }
                else
                {
                    return this.DeviceId.Split(".".ToCharArray())[2];
                }

            }
        }


    }
}
