using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GalvoRix.Database;
using MelveTix;
using Xunit;
using Rig = GalvoRix.Tests.CameraViewerRig;
using ImageType = GalvoRix.PrePostEventManager.SaveImageInfoType;

namespace GalvoRix.Tests
{
    public class EventTests : IDisposable
    {
        private readonly List<string> m_folders = new List<string>();

        public EventTests()
        {
            TestSupport.InitLog();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(Rig.CAMERA_FOLDER_VARIABLE, null);
            foreach (string folder in m_folders)
            {
                TestSupport.DeleteFolder(folder);
            }
        }

        [Fact]
        public void FeverRangeTriggersOnChangesOnlyAndSoundsOnlyForCamerasWithTheSoundOn()
        {
            List<GarraRexDeviceSetting> settings = new List<GarraRexDeviceSetting> { new GarraRexDeviceSetting(), new GarraRexDeviceSetting() };
            settings[0].EnableAlertSound = false;
            EventManager eventManager = new EventManager(settings);
            eventManager.AddNewEventInfo();
            eventManager.AddNewEventInfo();
            List<string> events = new List<string>();
            eventManager.OnEventChangedEvent += (sender, idx, type, status, currentTemp, rangeLow, rangeHigh, ems, useTempCUnit) =>
                events.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3:0.0}-{4:0.0} {5}", idx, status, currentTemp, rangeLow, rangeHigh, useTempCUnit ? "C" : "F"));

            using (LogCapture log = new LogCapture())
            {
                foreach (double temp in new double[] { 37.9, 38.0, 40.0, 42.0, 42.1, 42.0, 37.9 })
                {
                    eventManager.UpdateOverHeatEvent(0, temp, 0, 0.98);
                }
                settings[0].UseDeviceMaxValue = true;
                eventManager.UpdateOverHeatEvent(0, 36.0, 36.5, 0.98);
                eventManager.UpdateOverHeatEvent(0, 36.0, 35.5, 0.98);
                eventManager.UpdateOverHeatEvent(0, 36.0, 0, 0.98);
                settings[0].UseDeviceMaxValue = false;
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

                AsyncLogWriter.logMessage(this, "camera 1 has triggered without its sound");
                Assert.True(log.WaitFor("camera 1 has triggered without its sound", 3000));
                Assert.False(log.WaitFor("Start alert sound", 0));

                eventManager.UpdateOverHeatEvent(1, 39.0, 0, 0.98);
                Assert.True(log.WaitFor("Start alert sound", 3000));
                settings[1].EnableAlertSound = false;
                eventManager.UpdateSetting();
                Assert.True(log.WaitFor("Stop alert sound", 3000));
            }
        }

        [Fact]
        public void AnEventKeepsThePreImagesTheTriggerAndThatManyPostImagesNumberedInOrder()
        {
            m_folders.Add(Rig.NewCameraFolder(Rig.NORMAL_READING));
            string dataPath = TestSupport.NewFolder();
            m_folders.Add(dataPath);
            int n = PrePostEventManager.NUM_OF_PRE_OR_POST_IMAGE;
            using (Rig viewer = new Rig(dataPath))
            {
                viewer.Start(DeviceSortingManager.GetSortedDeviceArrayBySetting(new Dictionary<string, int>(), 3, 1), false);
                GarraRexDevice device = viewer.Devices[0];
                Assert.True(TestSupport.PumpUntil(() => device.GetLastImageList(n).Count == n, 8000));

                PrePostEventManager prePost = new PrePostEventManager(dataPath + "direct" + Path.DirectorySeparatorChar);
                EventTableRow row = new EventTableRow();
                row.m_eventDateTime = DateTime.Now;
                prePost.SavePreEventImages(0, device, row);
                prePost.SaveTriggerEventImages(0, device, row);
                for (int i = 0; i < n + 2; ++i)
                {
                    prePost.SavePostEventImages(0, device.GetLastImageInfo());
                }

                string stamp = row.m_eventDateTime.ToString("yyyy_MM_dd_HH_mm_ss_fff");
                List<string> expected = new List<string>();
                for (int i = 1; i <= 2 * n + 1; ++i)
                {
                    expected.Add(i + "_" + stamp + "_" + (i <= n ? "pre" : i == n + 1 ? "trigger" : "post") + ".jpg");
                }
                string eventFolder = dataPath + "direct" + Path.DirectorySeparatorChar + "EventImage" + Path.DirectorySeparatorChar + "0" + Path.DirectorySeparatorChar + stamp;
                Assert.Equal(expected, Directory.GetFiles(eventFolder).Select(Path.GetFileName).OrderBy(name => name));

                List<PrePostEventManager.EventImageInfo> images = prePost.GetImageInfo(row);
                Assert.Equal(new ImageType[] { ImageType.Pre, ImageType.Pre, ImageType.Pre, ImageType.Trigger, ImageType.Post, ImageType.Post, ImageType.Post },
                    images.Select(image => image.m_type).OrderBy(type => type).ToArray());
                Assert.All(images, image => Assert.Equal(320, image.m_img.Width));
                images.ForEach(image => image.m_img.Dispose());
            }
        }
    }
}
