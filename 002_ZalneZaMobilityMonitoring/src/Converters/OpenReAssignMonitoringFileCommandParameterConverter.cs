/*
 * Builds the parameter object for the re-assign command from two bound values: either a file id or
 * a collection of monitoring files, plus a collection of file containers passed through as the
 * model. An id is looked up in the database and yields a one-element array if the file exists,
 * otherwise an empty array.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using ZalneZa.MobilityMonitoring.Commands.UI;
using ZalneZa.MobilityMonitoring.Controls;

namespace ZalneZa.MobilityMonitoring.Converters {
    /// <summary>
    /// Creating the Command Parameter for the OpenReAssignMonitoringFileCommand
    /// 1. Param: MonitoringFile OR Collection of Monitoring Files
    /// 2. Param: Models to Pass as Param
    /// </summary>
    class OpenReAssignMonitoringFileCommandParameterConverter : IMultiValueConverter {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            var monitoringFiles = new MonitoringFile[] { };
            if ( values[0] is Guid ) {
                using ( DataLayer db = new DataLayer() ) {
                    if ( db.MonitoringFileExists( (Guid)values[0] ) ) {
                        monitoringFiles = new MonitoringFile[] { db.GetMonitoringFileById( (Guid)values[0] ) };
                    }
                }
            }
            else {
                // Any first value that is not a Guid is cast to the collection type, so another
                // type throws here.
                monitoringFiles = ( (ObservableCollection<MonitoringFile>)values[0] ).Select( c => c ).ToArray();
            }

            // Model is null when the second value is not that collection type.
            return new OpenReAssignMonitoringFileCommandParameter {
                MonitoringFiles = monitoringFiles,
                Model = values[1] as ObservableCollection<MonitoringFileContainer>
            };
        }

        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture ) { throw new NotImplementedException(); }
    }
}
