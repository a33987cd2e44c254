/*
 * Deletes a patient on a background thread while a wait window is shown, then closes with a result
 * telling the caller whether it worked. The constructor sets the wait cursor, and Loaded starts
 * the BackgroundWorker. DoWork deletes and logs inside a try, storing any exception in
 * OccuredException instead of letting it escape. The completion handler then sets DialogResult
 * from it, and closing clears the cursor override.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring;
using System.ComponentModel;
using ZalneZa.MobilityMonitoring.MMStringLib;
using System.Windows.Threading;

namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// Interaction logic for DeletePatientProgressWindow.xaml
    /// </summary>
    public partial class DeletePatientProgressWindow : Window
    {
        private Patient patientToDelete = null;
        /// <summary>
        /// Set on the worker thread and read in the completion handler; null means the delete
        /// succeeded.
        /// </summary>
        public Exception OccuredException { get; private set; }

        public DeletePatientProgressWindow(Patient patientToDelete)
        {
            this.patientToDelete = patientToDelete;
            Mouse.OverrideCursor = Cursors.Wait;
            this.Loaded += new RoutedEventHandler(DeletePatientProgressWindow_Loaded);
            this.Closed += new EventHandler(DeletePatientProgressWindow_Closed);
            this.Owner = Configuration.MainWindow;
            InitializeComponent();
        }

        void DeletePatientProgressWindow_Loaded(object sender, RoutedEventArgs e)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = false;
            worker.WorkerReportsProgress = false;
            worker.DoWork += new DoWorkEventHandler(bw_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            worker.RunWorkerAsync();
        }

        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (OccuredException == null)
                DialogResult = true;
            else
                DialogResult = false;
        }

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The worker thread uses its own DataLayer, which is disposed after the delete and
                // log.
                using (var dal = new DataLayer())
                {
                    dal.DeletePatient(patientToDelete);
                    Logger.Log(LogType.Patient, "Patient deleted: '" + patientToDelete.Firstname + " " + patientToDelete.Lastname + ".");
                }
            }
            catch (Exception exception)
            {
                OccuredException = exception;
            }
        }

        void DeletePatientProgressWindow_Closed(object sender, EventArgs e)
        {
            // Restores the normal cursor that the constructor set to Wait, whether the delete
            // succeeded or failed.
            Mouse.OverrideCursor = null;
        }
    }
}
