/*
 * Decides whether a delete-file button is shown, for either a collection of monitoring files or a
 * single file. The collection case collapses the button while the second bound value is true or
 * while any file is not yet Completed or Closed. The single-file case uses Hidden instead, so the
 * button still reserves its layout space.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using ZalneZa.MobilityMonitoring.Extensions;

namespace ZalneZa.MobilityMonitoring.Converters {
    public class DeleteFileButtonVisabilityConverter : IMultiValueConverter {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if ( values[0] is ObservableCollection<MonitoringFile> ) {
                // v1 = the File(s)
                // v2 = Any of the top-most MobilityControl is active right now

                if ( (bool)values[1] )
                    return Visibility.Collapsed;

                var collection = values[0] as ObservableCollection<MonitoringFile>;
                // An empty collection has no unfinished file, so it yields Visible as long as the
                // second value is false.
                if ( collection.Where( c => c.FileState != MonitoringFileState.Completed && c.FileState != MonitoringFileState.Closed).Any() ) {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }

            var file = values[0] as MonitoringFile;

            return file.FileState == MonitoringFileState.Completed || file.FileState == MonitoringFileState.Closed ? Visibility.Visible : Visibility.Hidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) { throw new NotImplementedException(); }
    }
}
