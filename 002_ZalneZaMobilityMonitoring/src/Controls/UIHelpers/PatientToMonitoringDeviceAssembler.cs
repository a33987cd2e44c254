/*
 * Builds a static, shared list of patients paired with the device of their latest monitoring file,
 * and looks up a patient's entry in it. Initilize must run before
 * GetDevicePatientAndMostRecentFileDateAssociation, or the lookup finds nothing. A device is
 * credited only to the patient or patients whose latest file on it ended last.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZalneZa.MobilityMonitoring.Controls.UIHelpers
{
    public class PatientToMonitoringDeviceAssembler
    {
        private static List<DevicePatientAndMostRecentFileDateAssociation> devicePatientAndMostRecentFileDateAssociationList = new List<DevicePatientAndMostRecentFileDateAssociation>();

        public static void Initilize ()
        {
            // Clearing first makes each call a full rebuild instead of appending duplicates.
            devicePatientAndMostRecentFileDateAssociationList.Clear();

            List<DevicePatientAndMostRecentFileDateAssociation> devicePatientAndMostRecentFileDateAssociationListHolder
                = new List<DevicePatientAndMostRecentFileDateAssociation>();

            using (DataLayer dataLayer = new DataLayer())
            foreach (Patient currentPatient in dataLayer.DataEntities.Patients)
            {
                // Patients without any monitoring file get no entry.
                MonitoringFile monitoringFile = dataLayer.GetLatestMonitoringFileByPatientId(currentPatient.PatientId);
                if (monitoringFile != null)
                {
                    devicePatientAndMostRecentFileDateAssociationListHolder.Add(new DevicePatientAndMostRecentFileDateAssociation()
                    {
                        PatientId = currentPatient.PatientId,
                        MostRecentMonitoringFile = monitoringFile,
                        MonitoringDeviceId = monitoringFile.FileGroup.MonitoringDeviceId
                    });
                }
            }

            foreach (DevicePatientAndMostRecentFileDateAssociation currentDevicePatientAndMostRecentFileDateAssociation in devicePatientAndMostRecentFileDateAssociationListHolder)
            {
                // An entry is dropped when another patient on the same device has a later
                // MonitoringEndedAt. Example: on device D, patient A ends at 10:00 and patient B
                // at 12:00, so only B is kept. The comparison is strict, so equal end times keep
                // both patients.
                IEnumerable<DevicePatientAndMostRecentFileDateAssociation> associationsWithNonMatchingPatientButSameDeviceId 
                    = devicePatientAndMostRecentFileDateAssociationListHolder.Where(c => c.PatientId != currentDevicePatientAndMostRecentFileDateAssociation.PatientId 
                        && c.MonitoringDeviceId == currentDevicePatientAndMostRecentFileDateAssociation.MonitoringDeviceId 
                        && c.MostRecentMonitoringFile.MonitoringEndedAt > currentDevicePatientAndMostRecentFileDateAssociation.MostRecentMonitoringFile.MonitoringEndedAt);

                // Only entries that survive the device check reach the shared list; the holder is
                // then discarded.
                if (!associationsWithNonMatchingPatientButSameDeviceId.Any())
                {
                    devicePatientAndMostRecentFileDateAssociationList.Add(currentDevicePatientAndMostRecentFileDateAssociation);
                }   
            }
        }

        public static DevicePatientAndMostRecentFileDateAssociation GetDevicePatientAndMostRecentFileDateAssociation(Patient patient)
        {
            // Ordering by MonitoringStartedAt picks the newest when several entries share the
            // patient id.
            IOrderedEnumerable<DevicePatientAndMostRecentFileDateAssociation> devicePatientAndMostRecentFileDateAssociation 
                = devicePatientAndMostRecentFileDateAssociationList.Where(c => c.PatientId == patient.PatientId).OrderByDescending(c => c.MostRecentMonitoringFile.MonitoringStartedAt);
            if (devicePatientAndMostRecentFileDateAssociation.Any())
            {
                //the first one should be the most recent
                return devicePatientAndMostRecentFileDateAssociation.First();
            }
            // Null means the patient had no file, or lost their device to a later patient.
            return null;
        }
    }

    public class DevicePatientAndMostRecentFileDateAssociation
    {
        public System.Guid MonitoringDeviceId { get; set; }
        public System.Guid PatientId { get; set; }
        /// <summary>
        /// Supplies both MonitoringEndedAt, used when filtering, and MonitoringStartedAt, used when
        /// ordering.
        /// </summary>
        public MonitoringFile MostRecentMonitoringFile { get; set; }
    }
}
