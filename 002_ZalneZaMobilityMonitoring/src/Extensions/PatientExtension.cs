using System;
using System.Linq;

namespace ZalneZa.MobilityMonitoring.Extensions
{
    public static class PatientExtension
    {
        /// <summary>
        /// A patient is active until the day of his discharge date has passed. No patient (an
        /// unassigned file) is not active.
        /// </summary>
        public static bool Active(this Patient patient)
        {
            if (patient == null)
                return false;
            return patient.DischargeDate == null || patient.DischargeDate.Value >= DateTime.Today;
        }

        /// <summary>
        /// How the patient is shown in the patient list, by the same rules as the list's queries.
        /// </summary>
        public static PatientDisplayType PatientDisplayType(this Patient patient)
        {
            if (!patient.Active())
                return Extensions.PatientDisplayType.Discharged;

            MonitoringFile[] monitoringFiles = patient.MonitoringFiles.Where(f => f.FileState != MonitoringFileState.Deleted).ToArray();
            if (monitoringFiles.Length == 0)
                return Extensions.PatientDisplayType.WithoutData;

            DateTime dataOldBefore = DateTime.UtcNow.Subtract(new TimeSpan(Configuration.DaysThatMakeDataOld, 0, 0, 0));
            if (monitoringFiles.Max(f => f.MonitoringEndedAt) >= dataOldBefore)
                return Extensions.PatientDisplayType.CurrentData;
            return Extensions.PatientDisplayType.OlderData;
        }
    }
}
