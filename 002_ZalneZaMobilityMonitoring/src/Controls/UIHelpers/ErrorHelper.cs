using System;
using System.Collections.Generic;

namespace ZalneZa.MobilityMonitoring.Controls.UIHelpers
{
    public static class ErrorHelper
    {
        /// <summary>
        /// Returns null when there is no item for the minute, true when the device reported an
        /// error and false otherwise. The code of each error is added once to the list, which the
        /// error chart turns into the tooltip of the run.
        /// </summary>
        public static Boolean? GetCurrentError(MonitoringItem currentItem, ref List<Int32> errorCodes)
        {
            if (currentItem == null) return null;
            if (currentItem.System_Error == 0) return false;

            Int32 errorCode = (Int32)currentItem.System_Error;
            if (!errorCodes.Contains(errorCode))
            {
                errorCodes.Add(errorCode);
            }
            return true;
        }
    }
}
