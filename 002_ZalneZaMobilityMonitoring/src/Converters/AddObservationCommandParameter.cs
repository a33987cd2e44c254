/*
 * Bundles a patient id, an analysis start and end date and a PatientAnalysisControl into one
 * object, so these values can travel together as a single command parameter.
 */
using System;
using System.Windows.Controls;
using ZalneZa.MobilityMonitoring.Controls;
using System.Windows;

namespace ZalneZa.MobilityMonitoring.Converters
{
    public class AddObservationCommandParameter
    {
        public Guid PatientId { get; set; }
        public DateTime AnalysisStartedDate { get; set; }
        public DateTime AnalysisEndedDate { get; set; }
        public PatientAnalysisControl PatientAnalysisControl { get; set; }
    }
}
