/*
 * Picks a patient icon for a binding from a combo-box patient entry, a patient id or a bare
 * enabled flag. An empty id shows a plus icon unless the value itself was a bool. Two predefined
 * ids map to fixed icons, and any other id is looked up in the database, where its display type
 * chooses among current, older-data, discharged and empty icons. Disabled input and lookup
 * failures both fall back to the error icon.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using ZalneZa.MobilityMonitoring.Commands.UI;
using static ZalneZa.MobilityMonitoring.Controls.ReAssignMonitoringFileWindow;
using ZalneZa.MobilityMonitoring.Extensions;
using ZalneZa.MobilityMonitoring.MonitoringFileImport;

namespace ZalneZa.MobilityMonitoring.Converters {
    public class PatientImageConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            var patientId = Guid.Empty;

            // A bool converter parameter sets the default enabled state; a ComboBoxPatient's own
            // flag or a bool value overrides it.
            bool IsEnabled = true;
            if ( parameter is bool )
                IsEnabled = (bool)parameter;

            if ( value is ComboBoxPatient ) {
                var p = (ComboBoxPatient)value;
                patientId = p.PatientId;
                IsEnabled = p.IsEnabled;
            }
            else if ( value is Guid ) {
                patientId = (Guid)value;
            }
            else if (value is bool) {
                IsEnabled = (bool)value;
            }

            // A bool value leaves the id empty yet skips the plus icon, so it continues with
            // Guid.Empty to the checks below.
            if ( patientId == Guid.Empty && !(value is bool) ) {
                return new BitmapImage( new Uri( "/MobilityMonitoring;component/Images/plus_green.png", UriKind.Relative ) );
            }

            if ( IsEnabled ) {
                if ( patientId == PreDefinitionsComboBoxHelper.DiffrentPatientSignId ) {
                    return new BitmapImage( new Uri( "/MobilityMonitoring;component/Images/multiple_patients.png", UriKind.Relative ) );
                }
                else if ( patientId == PreDefinitionsComboBoxHelper.QuestionMarkId ) {
                    return new BitmapImage( new Uri( "/MobilityMonitoring;component/Images/patient.png", UriKind.Relative ) );
                }

                // Determine the Data State of the Patient and return the appropiate Image
                try {
                    // Each call opens its own DataLayer and disposes of it once the icon is
                    // chosen.
                    using ( DataLayer db = new DataLayer() ) {
                        switch ( db.GetPatientByPatientId( patientId ).PatientDisplayType() ) {
                            case Extensions.PatientDisplayType.CurrentData:
                                return new BitmapImage( new Uri( "/MobilityMonitoring;component/Images/patient.png", UriKind.Relative ) );
                            case Extensions.PatientDisplayType.OlderData:
                                return new BitmapImage( new Uri( "/MobilityMonitoring;component/Images/patient_olddata.png", UriKind.Relative ) );
                            case Extensions.PatientDisplayType.Discharged:
                                return new BitmapImage( new Uri( "/MobilityMonitoring;component/Images/patient_disabled.png", UriKind.Relative ) );
                            default:
                                return new BitmapImage( new Uri( "/MobilityMonitoring;component/Images/patient_empty.png", UriKind.Relative ) );
                        }
                    }
                }
                catch ( Exception ) {
                    // Any exception thrown by the lookup or the display-type switch yields the
                    // error icon instead of breaking the binding.
                    return new BitmapImage( new Uri( "/MobilityMonitoring;component/Images/error.png", UriKind.Relative ) );
                }
            }


            // Reached only when IsEnabled is false, since every enabled path returns above.
            return new BitmapImage( new Uri( "/MobilityMonitoring;component/Images/error.png", UriKind.Relative ) );
        }

        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) { throw new NotImplementedException(); }
    }
}
