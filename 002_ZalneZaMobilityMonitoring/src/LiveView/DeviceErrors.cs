/*
 * Device error codes with explicit, non-contiguous numbers, plus two range markers at 15 and 16
 * that split the codes into two classes.
 */
namespace ZalneZa.MobilityMonitoring.LiveView
{
    enum DeviceErrors
    {
        USB_REMOVED = 2,
        WEAK_RADIOLINK = 3,
        POWER_SUPPLY_DISCON = 7,
        SU_DISCONNECTED = 8,
        CALIBRATION_INVALID = 9,
        CLASS_1_RANGE_END = 15,
        /// <summary>
        /// CLASS_2_RANGE_BEGIN and SU_DEFECT share 16, so turning 16 back into a name may give
        /// either one.
        /// </summary>
        CLASS_2_RANGE_BEGIN = 16,
        SU_DEFECT = 16,
        SENSOR_OVERFLOW = 18,
        SENSOR_ACCUMULATOR = 19,
        LICENSE_SERIALID = 20,
        LICENSE_COSTUMERID = 21,
        WD_TOMANY = 22,
        WRONG_FWV = 23,
        EXT_FLASH = 25,
        USB_ERROR = 26,
        RTC_ERROR = 27,
        LED_CTRL = 28,
        BATTERY_EMPTY = 29,
        RADIOBOARD = 30
    }
}
