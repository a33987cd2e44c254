using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZalneZa.MobilityMonitoring.Extensions;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Controls.UIHelpers
{
    public static class MonitoringEventsHelper
    {
        /// <summary>
        /// Tooltip of an event dot in the mobility chart: the event's name, its local time and its
        /// comment when it has one.
        /// </summary>
        public static string CreateEventTooltipDescription(Event ev)
        {
            string description = ev.EventDefinition.Name + Environment.NewLine + ev.DisplayTime().ToLocalTime().ToString("HH:mm", CultureInfo.CurrentCulture);
            if (!String.IsNullOrEmpty(ev.Comment))
            {
                description += Environment.NewLine + ev.Comment.Trim();
            }
            return description;
        }

        /// <summary>
        /// The events list of the summary: bed exit alerts, reposition requests, bed entered and
        /// bed left read from the monitoring items of the span, plus the custom events of the
        /// patient, ordered by time.
        /// </summary>
        public static List<MonitoringEvent> GetMonitoringEvents(Guid patientId, DateTime start, DateTime end)
        {
            List<MonitoringEvent> monitoringEvents;
            using (DataLayer dal = new DataLayer())
            {
                monitoringEvents = GetMonitoringEvents(dal.GetMonitoringItemRange(patientId, start, end));

                foreach (CustomMonitoringEvent customEvent in dal.GetCustomMonitoringEventRange(patientId, start, end))
                {
                    string message = StringLib.Events_by + " " + customEvent.User.UserName.Trim();
                    monitoringEvents.Add(new MonitoringEvent()
                    {
                        CustomMonitoringEventId = customEvent.CustomMonitoringEventId,
                        EventType = MonitoringEventType.Custom,
                        OccurredOn = customEvent.Time,
                        Message = message,
                        ToolTipMessage = message
                    });
                }
            }
            return monitoringEvents.OrderBy(c => c.OccurredOn).ToList();
        }

        /// <summary>
        /// Events read from consecutive items: bed exit calls and reposition calls by the same
        /// rules as the alarm timeline (AlarmAndSettingsControl), and the bed becoming occupied
        /// (control signal above 1) or free, where the first item only sets the starting state.
        /// </summary>
        public static List<MonitoringEvent> GetMonitoringEvents(List<MonitoringItem> items)
        {
            List<MonitoringEvent> monitoringEvents = new List<MonitoringEvent>();
            MonitoringItem previousItem = null;

            foreach (MonitoringItem item in items)
            {
                if ((previousItem == null && item.BedExit_Call == 1) ||
                    (previousItem != null && item.BedExit_Call > 0 && (previousItem.BedExit_Call == 0 || previousItem.BedExit_Call > item.BedExit_Call)))
                {
                    monitoringEvents.Add(CreateMonitoringEvent(item, MonitoringEventType.BedExitAlert, StringLib.MonitoringEventType_BedExitAlert));
                }

                byte call = item.Mobility_Call;
                if (call == 1 || call == 61 || call == 121 || call == 181 ||
                    (previousItem != null && ((call >= 241 && call != previousItem.Mobility_Call) ||
                                              (call == 2 && previousItem.Mobility_Call == 0) || (call == 62 && previousItem.Mobility_Call == 60) ||
                                              (call == 122 && previousItem.Mobility_Call == 120) || (call == 182 && previousItem.Mobility_Call == 180))))
                {
                    monitoringEvents.Add(CreateMonitoringEvent(item, MonitoringEventType.MobilityAlert, StringLib.MonitoringEventType_MobilityAlert));
                }

                if (previousItem != null)
                {
                    bool isOccupied = item.Measures_ControlSignal > 1;
                    if (isOccupied != previousItem.Measures_ControlSignal > 1)
                    {
                        if (isOccupied)
                            monitoringEvents.Add(CreateMonitoringEvent(item, MonitoringEventType.BedEntered, StringLib.MonitoringEventType_BedEntered));
                        else
                            monitoringEvents.Add(CreateMonitoringEvent(item, MonitoringEventType.BedLeft, StringLib.MonitoringEventType_BedLeft));
                    }
                }
                previousItem = item;
            }
            return monitoringEvents;
        }

        private static MonitoringEvent CreateMonitoringEvent(MonitoringItem item, MonitoringEventType eventType, string message)
        {
            return new MonitoringEvent()
            {
                EventType = eventType,
                OccurredOn = item.DisplayTime(),
                Message = message,
                ToolTipMessage = message
            };
        }
    }
}
