/*
 * Carries what a print command for a patient analysis view needs: the patient, the analysis start
 * and end dates, the mobility tolerance configuration and two display flags.
 */
using System;
using ZalneZa.MobilityMonitoring.Controls.UIHelpers;

namespace ZalneZa.MobilityMonitoring.Converters {
    public class PrintPatientAnalysisViewCommandParameter {
        public System.Guid PatientId { get; set; }
        public DateTime AnalysisStartedDate { get; set; }
        public DateTime AnalysisEndedDate { get; set; }
        public MobilityToleranceConfiguration MobilityToleranceConfiguration { get; set; }
        public bool DisplaySmallChangeOfPosition { get; set; }
        public bool IsMultiAnalysisView { get; set; }
    }
}
