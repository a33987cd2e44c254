using System;

namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// Toolbar button of one opened analysis view; it shows the patient's name and keeps the
    /// menu id and time range the view is shown again with.
    /// </summary>
    public class PatientToolbarButton : ToolbarButton
    {
        public Guid MenuId { get; set; }
        public Guid PatientId { get; set; }
        public Guid MonitoringFileId { get; set; }
        public DateTime AnalysisStartedTime { get; set; }
        public DateTime AnalysisEndedTime { get; set; }

        public string PatientName
        {
            get { return this.Text; }
            set { this.Text = value; }
        }
    }
}
