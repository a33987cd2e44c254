using System;
using System.Windows.Data;
using ZalneZa.MobilityMonitoring.Controls.UIHelpers;

namespace ZalneZa.MobilityMonitoring.Converters {
    /// <summary>
    /// Builds the parameter of the print and PDF buttons from the analysis view's PatientId,
    /// AnalysisStartedDate, AnalysisEndedDate, MobilityToleranceConfiguration and
    /// DisplaySmallChangeOfPosition, in that order; the converter parameter "True" marks the
    /// multi-day view.
    /// </summary>
    public class PrintPatientAnalysisViewCommandParameterConverter : IMultiValueConverter {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if ( !( values[0] is Guid ) || !( values[1] is DateTime ) || !( values[2] is DateTime ) )
                return null;

            return new PrintPatientAnalysisViewCommandParameter {
                PatientId = (Guid)values[0],
                AnalysisStartedDate = (DateTime)values[1],
                AnalysisEndedDate = (DateTime)values[2],
                MobilityToleranceConfiguration = values[3] as MobilityToleranceConfiguration,
                DisplaySmallChangeOfPosition = values[4] is bool && (bool)values[4],
                IsMultiAnalysisView = "True".Equals( parameter as string, StringComparison.OrdinalIgnoreCase )
            };
        }

        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture ) { throw new NotImplementedException(); }
    }
}
