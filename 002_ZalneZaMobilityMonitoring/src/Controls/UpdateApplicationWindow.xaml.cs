/*
 * Runs a ClickOnce update while showing progress, in a dialog sized to the main window. The
 * constructor starts the update at once. The completion handler records either the error or the
 * new version and then sets DialogResult, which closes a modal dialog. Callers read
 * UpdateException when the result is false and UpdatedVersion when it is true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Deployment.Application;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// Interaction logic for UpdateApplicationWindow.xaml
    /// </summary>
    public partial class UpdateApplicationWindow : Window
    {
        #region Fields
        /// <summary>
        /// CurrentDeployment throws if the application is not ClickOnce-deployed, so this window
        /// can only be created in a deployed install.
        /// </summary>
        ApplicationDeployment ad = ApplicationDeployment.CurrentDeployment;
        #endregion

        #region Properties
        public Exception UpdateException { get; private set; }
        public Version UpdatedVersion { get; private set; }
        #endregion

        #region Constructor
        public UpdateApplicationWindow()
        {
            this.InitializeComponent();

            this.Owner = Configuration.MainWindow;
            SetWindowHight();

            StartUpdate();
        }

        private void SetWindowHight()
        {
            this.Height = Configuration.MainWindow.ActualHeight;
            this.Width = Configuration.MainWindow.ActualWidth;
        }
        #endregion

        #region Updatemanagement
        void StartUpdate()
        {
            
            // The handlers are attached before UpdateAsync is called, so no progress or completion
            // event is missed.
            this.ad.UpdateCompleted += UpdateCompleted;
            this.ad.UpdateProgressChanged += ad_UpdateProgressChanged;
            ad.UpdateAsync();
        }

        void ad_UpdateProgressChanged(object sender, DeploymentProgressChangedEventArgs e)
        {
            // Byte counts are shown in whole kilobytes by integer division, so 1,536,000 bytes
            // shows as 1500K.
            this.updateStatusTextBlock.Text = String.Format(MMStringLib.StringLib.UpdateApplicationWindow_UpdateDescription_startText + " {0:D}K " + MMStringLib.StringLib.UpdateApplicationWindow_UpdateDescription_from + " {1:D}K",e.BytesCompleted / 1024, e.BytesTotal / 1024);
            this.progressBar.Value = e.ProgressPercentage;
        }

        void UpdateCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                this.UpdateException = e.Error;
                this.CloseWindwo(false);
            }
            else
            {               
                this.UpdatedVersion = this.ad.UpdatedVersion;
                this.CloseWindwo(true);    
            }
        }

        /// <summary>
        /// Setting DialogResult has to happen on the window's thread, so a call from another thread
        /// is marshalled through the dispatcher.
        /// </summary>
        private void CloseWindwo(bool result)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { this.DialogResult = result; }));
            }
            else
            {
                this.DialogResult = result;
            }
        }
        #endregion
    }
}
