/*
 * Carries the edited values for one existing patient, identified by PatientId, into
 * UpdatePatientCommand. A null EntryDate or DischargeDate clears that date on the patient.
 */
using System;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class UpdatePatientCommandParameter
    {
        public Guid PatientId { get; set; }
        public string PatientNumber { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public DateTime BirthDate { get; set; }
        public DateTime? EntryDate { get; set; }
        public DateTime? DischargeDate { get; set; }
        public Guid DepartmentId { get; set; }
        public bool Active { get; set; }
    }
}
