/*
 * Dialog that lists a patient's observations between two times and lets the user delete them one
 * at a time. The constructor stores the patient and the range, sizes itself to the main window and
 * loads the list. Each delete goes through DataLayer and reloads the whole list from the database.
 * The yes and no buttons close with true and false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// Interaction logic for ManageObservationsWindow.xaml
    /// </summary>
    public partial class ManageObservationsWindow : Window
    {
        //--Private variables-------

        private Guid patientId;
        /// <summary>
        /// Range passed unchanged to GetObservationsByPatientId on every reload.
        /// </summary>
        private DateTime observationStart;
        private DateTime observationEnd;

        //-----------------Constructor------------

        public ManageObservationsWindow(Guid patientId, DateTime observationStart, DateTime observationEnd)
        {
            this.patientId = patientId;
            this.observationStart = observationStart;
            this.observationEnd = observationEnd;

            InitializeComponent();
            Owner = Configuration.MainWindow;
            SetWindowHight();
            //--Load the observations----
            FillObservationsListView();
        }

        //---Private Methods-------

        private void SetWindowHight()
        {
            Height = Configuration.MainWindow.ActualHeight;
            Width = Configuration.MainWindow.ActualWidth;
        }

        private void noButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void yesButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            // The clicked RoundImageButton's Tag must hold the observation's Guid; any other value
            // makes this cast throw.
            Guid observationId = (Guid)((RoundImageButton)sender).Tag;
            // delete the observation
            using (var adal = new DataLayer())
            {
                // This DataLayer is disposed before the reload, which opens its own.
                adal.DeleteObservation(observationId);
            }
            // refresh
            FillObservationsListView();
        }

        private void FillObservationsListView()
        {
            List<Observation> observations;
            // The data layer is disposed before the rows are built, so only the returned list is
            // used afterwards.
            using (var adal = new DataLayer())
            {
                observations = adal.GetObservationsByPatientId(patientId, observationStart, observationEnd);
            }
            var styledObservations = new List<ListViewObservation>();
            foreach (var observation in observations)
            {
                // Duration is shown in hours with an "h" suffix, e.g. 120 minutes gives "2h".
                styledObservations.Add(new ListViewObservation()
                {
                    ObservationId = observation.ObservationId,
                    Time = observation.Time,
                    Duration = (observation.DurationMinutes / 60).ToString() + "h"
                });
            }
            // Replacing ItemsSource rebuilds every row, including after a delete.
            observationItemsControl.ItemsSource = styledObservations;
        }
    }

    //---Helper classes-----------

    public class ListViewObservation
    {
        /// <summary>
        /// Display row for one observation: ObservationId identifies the row, and Duration holds
        /// preformatted text rather than a number.
        /// </summary>
        public Guid ObservationId { get; set; }
        public DateTime Time { get; set; }
        public string Duration { get; set; }
    }
}
