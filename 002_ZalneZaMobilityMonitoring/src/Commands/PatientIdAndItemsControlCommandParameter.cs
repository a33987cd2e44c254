using System;

namespace ZalneZa.MobilityMonitoring.Commands
{
    /// <summary>
    /// Gives the patient id; Guid.Empty stands for a new patient.
    /// </summary>
    public class PatientIdAndItemsControlCommandParameter
    {
        public Guid PatientId { get; set; }
    }
}
