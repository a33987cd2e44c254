using System;
using ZalneZa.MobilityMonitoring.Controls.UIHelpers;

namespace ZalneZa.MobilityMonitoring.Commands
{
    /// <summary>
    /// Gives the patient whose comments are printed or exported, and the tolerance configuration the
    /// print dialog is opened with.
    /// </summary>
    public class PrintCommentOverviewParameter
    {
        public Guid PatientId { get; set; }
        public MobilityToleranceConfiguration MobilityToleranceConfiguration { get; set; }
    }
}
