using System;
using System.Windows.Data;
using ZalneZa.MobilityMonitoring.Commands;

namespace ZalneZa.MobilityMonitoring.Converters {
    /// <summary>
    /// Builds the parameter of the open-analysis buttons: a patient id opens the patient's latest
    /// data, a monitoring file opens that file's period, a day of the file list opens that day.
    /// </summary>
    public class AnalysisViewCommandParameterConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if ( value is Guid ) {
                return new AnalysisViewCommandParameter { PatientId = (Guid)value };
            }
            if ( value is MonitoringFile ) {
                var monitoringFile = (MonitoringFile)value;
                return new AnalysisViewCommandParameter {
                    PatientId = monitoringFile.PatientId.GetValueOrDefault(),
                    MonitoringFileId = monitoringFile.MonitoringFileId
                };
            }
            if ( value is MonitoringFileContainer ) {
                var container = (MonitoringFileContainer)value;
                return new AnalysisViewCommandParameter { PatientId = container.PatientId, Date = container.Date };
            }
            return null;
        }

        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) { throw new NotImplementedException(); }
    }
}
