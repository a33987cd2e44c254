using System;
using System.Windows.Data;
using ZalneZa.MobilityMonitoring.Commands;

namespace ZalneZa.MobilityMonitoring.Converters {
    /// <summary>
    /// Wraps a patient id for the edit and delete buttons of the patient list.
    /// </summary>
    public class PatientIdAndItemsControlCommandParameterConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return new PatientIdAndItemsControlCommandParameter { PatientId = value is Guid ? (Guid)value : Guid.Empty };
        }

        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) { throw new NotImplementedException(); }
    }
}
