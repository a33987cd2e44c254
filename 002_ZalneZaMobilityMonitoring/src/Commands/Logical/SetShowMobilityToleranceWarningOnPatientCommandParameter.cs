/*
 * Names the patient and the value to store in its ShowMobilityToleranceWarning flag.
 */
using System;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class SetShowMobilityToleranceWarningOnPatientCommandParameter
    {
        public Guid PatientId { get; set; }
        public bool ShowMobilityToleranceWarning { get; set; }
    }
}
