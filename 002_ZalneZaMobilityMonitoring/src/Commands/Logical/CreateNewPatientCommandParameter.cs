/*
 * Carries the values entered for a new patient into CreateNewPatientCommand. EntryDate and
 * DischargeDate are nullable and are copied onto the patient only when they hold a value.
 */
using System;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class CreateNewPatientCommandParameter
    {
        public Guid PatientId { get; set; }
        public string PatientNumber { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public DateTime BirthDate { get; set; }
        public DateTime? EntryDate { get; set; }
        public DateTime? DischargeDate { get; set; }
        public Guid DepartmentId { get; set; }
        public bool ShowMobilityToleranceWarning { get; set; }
    }
}
