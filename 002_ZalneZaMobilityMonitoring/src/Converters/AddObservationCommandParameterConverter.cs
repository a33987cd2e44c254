using System;
using System.Windows.Data;
using ZalneZa.MobilityMonitoring.Controls;

namespace ZalneZa.MobilityMonitoring.Converters {
    /// <summary>
    /// Builds the parameter of the add-observation button from the analysis view's PatientId,
    /// AnalysisStartedDate, AnalysisEndedDate and the view itself, in that order.
    /// </summary>
    public class AddObservationCommandParameterConverter : IMultiValueConverter {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if ( !( values[0] is Guid ) || !( values[1] is DateTime ) || !( values[2] is DateTime ) )
                return null;

            return new AddObservationCommandParameter {
                PatientId = (Guid)values[0],
                AnalysisStartedDate = (DateTime)values[1],
                AnalysisEndedDate = (DateTime)values[2],
                PatientAnalysisControl = values[3] as PatientAnalysisControl
            };
        }

        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture ) { throw new NotImplementedException(); }
    }
}
