using System;

namespace ZalneZa.MobilityMonitoring.Commands
{
    /// <summary>
    /// Names the patient and what to show: a monitoring file, the live data, or a day (Date); without
    /// any of them the latest file is shown. MenuId links the toolbar button to its tab.
    /// </summary>
    public class AnalysisViewCommandParameter
    {
        public Guid PatientId { get; set; }
        public Guid MonitoringFileId { get; set; }
        public Guid MenuId { get; set; }
        public bool ShowLiveData { get; set; }
        public DateTime Date { get; set; }
        public Type ControlToInstanciate { get; set; }
    }
}
