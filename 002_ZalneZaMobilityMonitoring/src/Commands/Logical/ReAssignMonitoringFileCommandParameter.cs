/*
 * Holds the files to move and the id of the patient that receives them.
 */
using System;


namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class ReAssignMonitoringFileCommandParameter
    {
        public MonitoringFile[] MonitoringFiles { get; set; }
        public Guid PatientId { get; set; }
    }
}
