/*
 * Turns a patient, a combo-box patient entry or a patient id into a tooltip text describing the
 * patient's data state. The id is looked up in the database, and the patient's display type
 * selects one of four localized strings.
 */
using System;
using ZalneZa.MobilityMonitoring.Commands.UI;
using static ZalneZa.MobilityMonitoring.Controls.ReAssignMonitoringFileWindow;
using ZalneZa.MobilityMonitoring.Extensions;
using ZalneZa.MobilityMonitoring.MMStringLib;
using System.Windows.Data;

namespace ZalneZa.MobilityMonitoring.Converters {
    public class PatientTooltipConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // Stays Guid.Empty for any other value type, and is still passed to the lookup in that
            // case.
            var patientId = Guid.Empty;

            if ( value is Patient ) {
                patientId = ( value as Patient ).PatientId;
            }
            else if ( value is ComboBoxPatient ) {
                var p = (ComboBoxPatient)value;
                patientId = p.PatientId;
            }
            else if ( value is Guid ) {
                patientId = (Guid)value;
            }

            // Determine the Data State of the Patient and return the appropiate Image
            try {
                using ( DataLayer db = new DataLayer() ) {
                    // Only four display types have a string; any other type leaves the switch and
                    // reaches the empty string below.
                    switch ( db.GetPatientByPatientId( patientId ).PatientDisplayType() ) {
                        case Extensions.PatientDisplayType.CurrentData:
                            return StringLib.PatientListControl_FilterToolTip_CurrentData;
                        case Extensions.PatientDisplayType.Discharged:
                            return StringLib.PatientListControl_FilterTooltip_DischargedPatients;
                        case Extensions.PatientDisplayType.OlderData:
                            return StringLib.PatientListControl_FilterTooltip_OldData;
                        case Extensions.PatientDisplayType.WithoutData:
                            return StringLib.PatientListControl_FilterTooltip_WithoutData;
                    }
                }
            }
            catch ( Exception ) {
                // Any exception in the lookup or the switch gives an empty tooltip rather than an
                // error.
                return "";
            }

            return "";
        }

        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) { throw new NotImplementedException(); }
    }
}
