using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DirectShowLib;
using GalvoRix.Database;
using Xunit;
using Rig = GalvoRix.Tests.CameraViewerRig;

namespace GalvoRix.Tests
{
    public class CameraTests : IDisposable
    {
        private const string EVENT_FOLDER_FORMAT = "yyyy_MM_dd_HH_mm_ss_fff";
        private readonly List<string> m_folders = new List<string>();

        public CameraTests()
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

        private string NewFolder()
        {
            string folder = TestSupport.NewFolder();
            m_folders.Add(folder);
            return folder;
        }

        private string NewCameraFolder(params string[] readings)
        {
            string folder = Rig.NewCameraFolder(readings);
            m_folders.Add(folder);
            return folder;
        }

        private static DsDevice[] Detect(Dictionary<string, int> mapping, int allowed)
        {
            return DeviceSortingManager.GetSortedDeviceArrayBySetting(mapping, 3, allowed);
        }

        [Fact]
        public void WithNoCameraNothingIsFoundAndTheWarningHidesItself()
        {
            Environment.SetEnvironmentVariable(Rig.CAMERA_FOLDER_VARIABLE, null);
            DsDevice[] unset = Detect(new Dictionary<string, int>(), 3);
            NewCameraFolder();
            DsDevice[] empty = Detect(new Dictionary<string, int>(), 3);
            Assert.Equal(3, unset.Length);
            Assert.Equal(0, Rig.ValidCount(unset));
            Assert.Equal(3, empty.Length);
            Assert.Equal(0, Rig.ValidCount(empty));

            using (AutoHideMessageBox box = new AutoHideMessageBox(new Point(0, 0), new Size(1000, 700), "Warning", "No GarraRex MS1400T is detected.", 1, false))
            {
                Stopwatch clock = Stopwatch.StartNew();
                box.Show();
                Assert.True(box.Visible);
                Assert.Equal("No GarraRex MS1400T is detected.", TestSupport.Find<Label>(box, "lblMessage").Text);
                Assert.True(TestSupport.PumpUntil(() => box.IsDisposed || !box.Visible, 4000));
                Assert.InRange(clock.ElapsedMilliseconds, 900, 4000);
            }
        }

        [Fact]
        public void LiveViewShowsTheReadingsOfTheOneCameraATrialCopyUses()
        {
            NewCameraFolder(Rig.NORMAL_READING, "30.0 31.0 0.95", "30.0 31.0 0.95");
            DsDevice[] devices = Detect(new Dictionary<string, int>(), 1);
            Assert.Equal(1, Rig.ValidCount(devices));
            Assert.True(GarraRexDevice.IsValidDevice(devices[0]));

            using (Rig viewer = new Rig(NewFolder()))
            {
                viewer.Start(devices, false);
                Assert.True(TestSupport.PumpUntil(() => TestSupport.Find<Label>(viewer.Tiles[0], "lblCurrentTemp").Text == "Temp: 36.5°C", 5000));
                TestSupport.PumpUntil(() => false, 300);
                Assert.Equal("Live", TestSupport.Find<Label>(viewer.Tiles[0], "lblStatus").Text);
                Assert.Equal("Max: 37.0°C", TestSupport.Find<Label>(viewer.Tiles[0], "lblMaxTemp").Text);
                Assert.Equal("Ems: 0.98", TestSupport.Find<Label>(viewer.Tiles[0], "lblEmissivity").Text);
                Assert.Equal("Fever: 38.0°C - 42.0°C", TestSupport.Find<Label>(viewer.Tiles[0], "lblFeverRange").Text);
                Assert.Equal("Temp: -", TestSupport.Find<Label>(viewer.Tiles[1], "lblCurrentTemp").Text);
                Assert.Equal("Waiting for camera...", TestSupport.Find<Label>(viewer.Tiles[2], "lblStatus").Text);
            }
        }

        [Fact]
        public void FeverKeepsAnAlarmWithItsImagesAndSoundsUntilNormal()
        {
            string camera = NewCameraFolder(Rig.NORMAL_READING) + "cama.txt";
            string dataPath = NewFolder();
            using (LogCapture log = new LogCapture())
            using (Rig viewer = new Rig(dataPath))
            {
                viewer.Start(Detect(new Dictionary<string, int>(), 1), false);
                Control info = TestSupport.Find<Control>(viewer.Tiles[0], "flowLayoutPanelInfo");
                Assert.True(TestSupport.PumpUntil(() => viewer.Devices[0].GetLastImageList(3).Count == 3, 8000));
                Assert.Empty(viewer.Database.GetEventTableRow(0, 10, true));

                File.WriteAllText(camera, "39.0 39.5 0.98\n");
                Assert.True(log.WaitFor("Start alert sound", 3000));
                Assert.True(TestSupport.PumpUntil(() => info.BackColor == Color.Red, 2000));
                List<EventTableRow> rows = viewer.Database.GetEventTableRow(0, 10, true);
                Assert.Single(rows);
                Assert.Equal(0, rows[0].m_camIdx);
                Assert.Equal(39f, rows[0].m_detectedTemp);
                Assert.Equal(38f, rows[0].m_triggerRangeMin);
                Assert.Equal(42f, rows[0].m_triggerRangeHigh);
                Assert.True(rows[0].m_useTempCUnit);

                string eventFolder = dataPath + "EventImage" + Path.DirectorySeparatorChar + "0" + Path.DirectorySeparatorChar
                    + rows[0].m_eventDateTime.ToString(EVENT_FOLDER_FORMAT) + Path.DirectorySeparatorChar;
                Func<string, string[]> files = kind => Directory.Exists(eventFolder) ? Directory.GetFiles(eventFolder, "*_" + kind + ".jpg") : new string[0];
                Assert.Equal(3, files("pre").Length);
                Assert.Single(files("trigger"));
                Assert.True(TestSupport.PumpUntil(() => files("post").Length == 3, 6000));

                File.WriteAllText(camera, Rig.NORMAL_READING + "\n");
                Assert.True(log.WaitFor("Stop alert sound", 3000));
                Assert.True(TestSupport.PumpUntil(() => info.BackColor != Color.Red, 2000));
                TestSupport.PumpUntil(() => false, 1100);
                Assert.Equal(3, files("post").Length);
                Assert.Equal(3, files("post").Select(file => File.GetLastWriteTime(file).ToString("HH:mm:ss")).Distinct().Count());
                Assert.Single(viewer.Database.GetEventTableRow(0, 10, true));
            }
        }

        [Fact]
        public void APluggedCameraIsNoticedAndASilentCameraStopsTheFrameClock()
        {
            string cameras = NewCameraFolder(Rig.NORMAL_READING);
            Dictionary<string, int> mapping = new Dictionary<string, int>();
            Assert.Equal(1, Rig.ValidCount(Detect(mapping, 3)));
            File.WriteAllText(cameras + "camb.txt", Rig.NORMAL_READING + "\n");
            Assert.Equal(2, Rig.ValidCount(Detect(mapping, 3)));
            Assert.Equal(1, Rig.ValidCount(Detect(mapping, 1)));
            File.Delete(cameras + "camb.txt");

            using (Rig viewer = new Rig(NewFolder()))
            {
                viewer.Start(Detect(mapping, 1), false);
                GarraRexDevice device = viewer.Devices[0];
                Assert.True(TestSupport.PumpUntil(() => device.m_lastFrameDateTime != DateTime.MinValue, 5000));
                DateTime first = device.m_lastFrameDateTime;
                Assert.True(TestSupport.PumpUntil(() => device.m_lastFrameDateTime > first, 1000));

                File.WriteAllText(cameras + "cama.txt", "");
                TestSupport.PumpUntil(() => false, 300);
                DateTime last = device.m_lastFrameDateTime;
                TestSupport.PumpUntil(() => false, 700);
                Assert.Equal(last, device.m_lastFrameDateTime);
                Assert.True(DateTime.Now - device.m_lastFrameDateTime >= TimeSpan.FromMilliseconds(700));
            }
        }

        [Fact]
        public void OnlyARegisteredCopyRecordsAndExpiredDaysAreDeleted()
        {
            NewCameraFolder(Rig.NORMAL_READING);
            string registeredPath = NewFolder();
            string trialPath = NewFolder();
            string root = Path.Combine(registeredPath, "GarraRexMSMViewer", "Recording", "1") + Path.DirectorySeparatorChar;
            DateTime today = DateTime.Now;
            using (Rig registered = new Rig(registeredPath))
            using (Rig trial = new Rig(trialPath))
            {
                registered.Settings[0].DaysToKeepRecord = 2;
                registered.Start(Detect(new Dictionary<string, int>(), 3), true);
                trial.Start(Detect(new Dictionary<string, int>(), 1), false);
                Assert.Equal("Recording: On", TestSupport.Find<Label>(registered.Tiles[0], "lblRecording").Text);
                Assert.Equal("Recording: Off", TestSupport.Find<Label>(trial.Tiles[0], "lblRecording").Text);
                Assert.True(TestSupport.PumpUntil(() => TestSupport.Find<Label>(registered.Tiles[0], "lblStatus").Text == "Live"
                    && TestSupport.Find<Label>(trial.Tiles[0], "lblStatus").Text == "Live", 5000));
                TestSupport.PumpUntil(() => false, 1000);

                Directory.CreateDirectory(root + today.AddDays(-3).ToString("yyyy_MM_dd"));
                Directory.CreateDirectory(root + today.AddDays(-2).ToString("yyyy_MM_dd"));
                typeof(GarraRexDevice).GetMethod("m_deleteExpiredRecordTimer_Elapsed", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(registered.Devices[0], new object[] { null, EventArgs.Empty });
                Assert.False(Directory.Exists(root + today.AddDays(-3).ToString("yyyy_MM_dd")));
                Assert.True(Directory.Exists(root + today.AddDays(-2).ToString("yyyy_MM_dd")));
            }

            string[] recordings = Directory.GetFiles(root, "*.mp4", SearchOption.AllDirectories);
            Assert.Single(recordings);
            string mp4 = recordings[0];
            Assert.Equal(root + today.ToString("yyyy_MM_dd") + Path.DirectorySeparatorChar + today.Hour, Path.GetDirectoryName(mp4));
            Assert.True(new FileInfo(mp4).Length > 0);
            Assert.False(Directory.Exists(Path.Combine(trialPath, "GarraRexMSMViewer")));
        }

        [Fact]
        public void SavedUsbMappingsPutCamerasBackInTheirSlotsWithinTheAllowedCount()
        {
            string cameras = NewCameraFolder(Rig.NORMAL_READING, Rig.NORMAL_READING, Rig.NORMAL_READING);
            string dataPath = NewFolder();
            DsDevice[] all = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);
            DsDevice a = all[0], b = all[1], c = all[2];
            USBAndGarraRexDeviceSettingMapping.SaveSetting(dataPath, new DsDevice[] { c, new DsDevice(null), b });
            Dictionary<string, int> mapping = USBAndGarraRexDeviceSettingMapping.LoadSetting(dataPath);
            Func<DsDevice[], string> slots = devices => string.Join(",", devices.Select(device =>
                device.DevicePath == a.DevicePath ? "a" : device.DevicePath == b.DevicePath ? "b" : device.DevicePath == c.DevicePath ? "c" : "-"));

            Assert.Equal("c,a,b", slots(Detect(mapping, 3)));
            Assert.Equal("c,-,b", slots(Detect(mapping, 2)));
            Assert.Equal("-,-,b", slots(Detect(mapping, 1)));

            Dictionary<string, int> clash = new Dictionary<string, int>();
            clash.Add(a.DevicePath, 1);
            clash.Add(c.DevicePath, 1);
            Assert.Equal("b,a,c", slots(Detect(clash, 3)));

            File.Delete(cameras + "camc.txt");
            Assert.Equal("a,-,b", slots(Detect(mapping, 3)));
        }
    }
}
