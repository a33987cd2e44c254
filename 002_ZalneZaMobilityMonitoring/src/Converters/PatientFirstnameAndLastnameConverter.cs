/*
 * Joins a patient's first name, last name and key into one display string, trimming each part and
 * skipping any that are blank or not strings.
 */
using System;
using System.Windows.Data;

namespace ZalneZa.MobilityMonitoring.Converters {
    public class PatientFirstnameAndLastnameConverter : IMultiValueConverter {
        // Patient.Firstname, Patient.LastName, Patient.PatientKey
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            var firstName = values[0] as string;
            var lastName = values[1] as string;
            var key = values[2] as string;

            var ret = "";

            if ( firstName != null && !String.IsNullOrWhiteSpace( firstName ) ) {
                ret = firstName.Trim();
            }
            if ( lastName != null && !String.IsNullOrWhiteSpace( lastName ) ) {
                if ( ret.Length > 0 )
                    ret += ", ";
                ret += lastName.Trim();
            }

            // Example: "Anna", "Berg", "K1" gives "Anna, Berg (K1)"; with both names blank it
            // gives just "K1", without parentheses.
            if ( key != null && !String.IsNullOrWhiteSpace( key ) ) {
                var bKeyStandsAlone = String.IsNullOrWhiteSpace( ret );
                if ( !bKeyStandsAlone )
                    ret += " (";
                ret += key.Trim();
                if ( !bKeyStandsAlone )
                    ret += ")";
            }

            // When all three parts are blank the result is an empty string.
            return ret;
        }

        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture ) { throw new NotImplementedException(); }
    }
}
