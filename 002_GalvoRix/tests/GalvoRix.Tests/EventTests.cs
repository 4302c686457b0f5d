/*
 * Drives EventManager's overheat events for two cameras through a fever range of 38.0 to 42.0 °C.
 * The handler turns each reported change into one line, so the expected list is also the list of
 * changes, and the sound checks read camera settings as they stand.
 */
using System.Collections.Generic;
using System.Globalization;
using Xunit;

namespace GalvoRix.Tests
{
    public class EventTests
    {
        public EventTests()
        {
            TestSupport.InitLog();
        }

        [Fact]
        public void FeverRangeTriggersOnChangesOnlyAndSoundsOnlyForCamerasWithTheSoundOn()
        {
            List<GarraRexDeviceSetting> settings = new List<GarraRexDeviceSetting> { new GarraRexDeviceSetting(), new GarraRexDeviceSetting() };
            // Camera 0 has its alert sound off and camera 1 keeps the default, so the sound checks
            // below can tell them apart.
            settings[0].EnableAlertSound = false;
            EventManager eventManager = new EventManager(settings);
            eventManager.AddNewEventInfo();
            eventManager.AddNewEventInfo();
            List<string> events = new List<string>();
            eventManager.OnEventChangedEvent += (sender, idx, type, status, currentTemp, rangeLow, rangeHigh, ems, useTempCUnit) =>
                events.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3:0.0}-{4:0.0} {5}", idx, status, currentTemp, rangeLow, rangeHigh, useTempCUnit ? "C" : "F"));

            // Only state changes are reported: 38.0 and 42.0 are inside the range and trigger,
            // 42.1 and 37.9 are outside and go back to Normal, while 40.0 and the second 42.0
            // change nothing.
            foreach (double temp in new double[] { 37.9, 38.0, 40.0, 42.0, 42.1, 42.0, 37.9 })
            {
                eventManager.UpdateOverHeatEvent(0, temp, 0, 0.98);
            }
            settings[0].UseDeviceMaxValue = true;
            eventManager.UpdateOverHeatEvent(0, 36.0, 36.5, 0.98);
            eventManager.UpdateOverHeatEvent(0, 36.0, 35.5, 0.98);
            eventManager.UpdateOverHeatEvent(0, 36.0, 0, 0.98);
            settings[0].UseDeviceMaxValue = false;
            // In °F the same range reads 38 × 1.8 + 32 = 100.4 to 42 × 1.8 + 32 = 107.6, so 39.0
            // stays Normal and 101.0 triggers.
            settings[0].UseCUnit = false;
            eventManager.UpdateOverHeatEvent(0, 39.0, 0, 0.98);
            eventManager.UpdateOverHeatEvent(0, 101.0, 0, 0.98);
            Assert.Equal(new string[]
            {
                "0 Triggering 38 38.0-42.0 C", "0 Normal 42.1 38.0-42.0 C", "0 Triggering 42 38.0-42.0 C", "0 Normal 37.9 38.0-42.0 C",
                "0 Triggering 36 35.5-42.0 C", "0 Normal 36 0.0-42.0 C",
                "0 Triggering 101 100.4-107.6 F",
            }, events);
            Assert.True(eventManager.GetEventTriggering(0, EventInfo.EventType.Overheat));
            Assert.False(eventManager.GetPlayEventSound(EventInfo.EventType.Overheat));

            eventManager.UpdateOverHeatEvent(1, 39.0, 0, 0.98);
            Assert.True(eventManager.GetPlayEventSound(EventInfo.EventType.Overheat));
            // The sound check follows the settings list as it is now, with no update call in
            // between.
            settings[1].EnableAlertSound = false;
            Assert.False(eventManager.GetPlayEventSound(EventInfo.EventType.Overheat));
            eventManager.UpdateSetting(); // stops the sound
        }
    }
}
