/*
 * Tracks an overheat alarm state for each device and, when that state flips, raises a change
 * notification and starts or stops the alert sound. A device index addresses the same position in
 * the settings list, the current status list and the previous status list. AddNewEventInfo must
 * therefore be called once per device before UpdateOverHeatEvent is used for that index.
 * UpdateOverHeatEvent computes the new status under m_lock and compares it with the stored
 * previous status. Only on a change does it notify listeners and decide the sound from every
 * device's state.
 */
using System.Collections.Generic;

namespace GalvoRix {
    public class EventManager {
        public delegate void EventChangedEvent(
            object sender, int idx, EventInfo.EventType eventType, EventInfo.EventStatus eventStatus,
            double currentTemp, double rangeLow, double rangeHigh, double ems, bool useTempCUnit);

        public List<GarraRexDeviceSetting> m_garraRexDeviceSettingList;

        public event EventChangedEvent OnEventChangedEvent;

        /// <summary>
        /// Current status per device, while m_lastEventInfo keeps the status from the previous
        /// update so that a transition can be detected.
        /// </summary>
        private List<EventInfo> m_eventInfo = new List<EventInfo>();
        private List<EventInfo> m_lastEventInfo = new List<EventInfo>();

        private readonly object m_lock = new object();

        private EventActionManager m_eventActionManager = new EventActionManager();
        
        public EventManager(List<GarraRexDeviceSetting> garraRexDeviceSettingList) {
            m_garraRexDeviceSettingList = garraRexDeviceSettingList;
        }

        /// <summary>
        /// Appends one entry to both status lists so that their positions keep lining up with the
        /// settings list indices.
        /// </summary>
        public void AddNewEventInfo() {
            m_eventInfo.Add(new EventInfo());
            m_lastEventInfo.Add(new EventInfo());
        }

        public void UpdateOverHeatEvent(int idx, double currentTemp, double maxTemp, double ems) {
            EventInfo.EventType eventType = EventInfo.EventType.Overheat;
            double rangeHigh = 0;
            bool useTempCUnit = true;
            lock (m_lock) {
                GarraRexDeviceSetting setting = m_garraRexDeviceSettingList[idx];
                rangeHigh = EnvironmentManager.ConvertUnit(
                        setting.UseCUnit,
                    setting.FeverRangeHigh);
                useTempCUnit = setting.UseCUnit;
                // When the device maximum is not used, the converted FeverRangeMin replaces the
                // caller's maxTemp as the threshold.
                if (!setting.UseDeviceMaxValue) {
                    maxTemp =
                            EnvironmentManager.ConvertUnit(
                            setting.UseCUnit,
                            setting.FeverRangeMin);
                }
                // Triggering needs a positive threshold and a reading within [maxTemp, rangeHigh].
                // For example, threshold 37.5 and bound 42 give Triggering at 38 but Normal at 43,
                // and a threshold of 0 always gives Normal.
                if (currentTemp >= maxTemp && maxTemp > 0 && currentTemp <= rangeHigh) {
                    m_eventInfo[idx].m_eventStatus[eventType].m_status = EventInfo.EventStatus.Triggering;
                }
                else {
                    m_eventInfo[idx].m_eventStatus[eventType].m_status = EventInfo.EventStatus.Normal;
                }
            }
            // Listeners and the sound are touched only when the status changes, so repeated
            // identical results fire nothing.
            if (m_lastEventInfo[idx].m_eventStatus[eventType].m_status != m_eventInfo[idx].m_eventStatus[eventType].m_status) {
                if (OnEventChangedEvent != null) {
                    OnEventChangedEvent(this, idx, eventType, m_eventInfo[idx].m_eventStatus[eventType].m_status, currentTemp,
                        maxTemp, rangeHigh, ems, useTempCUnit);
                }
                // The sound depends on all devices, not just idx, so it keeps playing while
                // another device with EnableAlertSound is still triggering.
                if (GetPlayEventSound(eventType)) {
                    m_eventActionManager.PlayAlertSound();
                }
                else {
                    m_eventActionManager.StopAlertSound();
                }
            }
            // Stores this result as the baseline for the next call's change check.
            m_lastEventInfo[idx].m_eventStatus[eventType].m_status = m_eventInfo[idx].m_eventStatus[eventType].m_status;
        }
        public void UpdateOverHeatEventEnabled(int idx, bool enabled) {
            
        }

        public bool GetEventTriggering(int idx, EventInfo.EventType eventType) {
            bool result = false;
            lock (m_lock) {
                result = m_eventInfo[idx].m_eventStatus[eventType].m_status == EventInfo.EventStatus.Triggering;
            }
            return result;
        }

        /// <summary>
        /// Returns true if any device is triggering. Calling the per-index overload re-enters
        /// m_lock, which works because C# locks are reentrant.
        /// </summary>
        public bool GetEventTriggering(EventInfo.EventType eventType) {
            lock (m_lock) {
                for (int i = 0; i < m_eventInfo.Count; i++) {
                    if (GetEventTriggering(i, eventType)) {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool GetPlayEventSound(EventInfo.EventType eventType) {
            lock (m_lock) {
                for (int i = 0; i < m_eventInfo.Count; i++) {
                    // The settings list is indexed by status-list position, so it must have at
                    // least as many entries as m_eventInfo.
                    GarraRexDeviceSetting setting = m_garraRexDeviceSettingList[i];
                    if (GetEventTriggering(i, eventType) && setting.EnableAlertSound) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Re-evaluates the sound after a settings change, for example when EnableAlertSound is
        /// toggled while an alarm is already active.
        /// </summary>
        public void UpdateSetting() {
            if (GetPlayEventSound(EventInfo.EventType.Overheat)) {
                m_eventActionManager.PlayAlertSound();
            } else {
                m_eventActionManager.StopAlertSound();
            }
        }
    }
}
