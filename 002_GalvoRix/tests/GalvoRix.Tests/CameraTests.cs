using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DirectShowLib;
using Xunit;

namespace GalvoRix.Tests
{
    // The cameras: the viewer's start and its restarts (GalvoRix.exe run with mono, as the README runs it),
    // the recording, and the slots the cameras are put in.
    public class CameraTests : IDisposable
    {
        /// <summary>
        /// folders made by NewFolder; Dispose deletes them after each test, as xUnit makes a new
        /// instance of the class for each test
        /// </summary>
        private readonly List<string> m_folders = new List<string>();

        public CameraTests()
        {
            TestSupport.InitLog();
        }

        public void Dispose()
        {
            // the camera folder variable belongs to the whole test process, so it is cleared
            // before another test lists devices
            Environment.SetEnvironmentVariable(TestSupport.CAMERA_FOLDER_VARIABLE, null);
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

        /// <summary>
        /// each start of the viewer, restarts included, logs this line once, so the first start
        /// counts 1
        /// </summary>
        private static int Starts(string log)
        {
            // the pattern must match the logged start line exactly, or every count stays 0
            return Regex.Matches(log, "Open Software version=1.0.8").Count;
        }

        /// <summary>
        /// blocks until the command exits and returns its exit code
        /// </summary>
        private static int Run(string command, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(command, arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [Fact]
        public void FirstStartBeginsTheTrialAndAPluggedOrSilentCameraRestartsTheViewer()
        {
            string cameras = NewFolder();
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GalvoRix.exe");
            // the viewer's first start writes database.sdf under DATA_PATH, so the whole run is
            // kept inside this scope
            using (new PathBackup(MainWindow.DATA_PATH))
            {
                try
                {
                    // exec lets mono take the shell's place, so the process pkill matches is the
                    // viewer itself; its output is discarded and never waits on a pipe
                    ProcessStartInfo start = new ProcessStartInfo("/bin/sh", "-c \"exec mono '" + exe + "' >/dev/null 2>&1\"");
                    start.UseShellExecute = false;
                    // the camera folder reaches only the child, through its own environment
                    start.EnvironmentVariables[TestSupport.CAMERA_FOLDER_VARIABLE] = cameras;
                    // only the handle is released; the viewer runs on until pkill in finally
                    Process.Start(start).Dispose();

                    // the first start copies the empty database and starts the 30-day trial; no camera
                    Assert.True(TestSupport.PumpUntil(() => MainWindow.Log().Contains("Detected devices="), 30000), MainWindow.Log());
                    Assert.Contains("Copy database", MainWindow.Log());
                    Assert.True(File.Exists(MainWindow.DATA_PATH + "database.sdf"));
                    // this test's own manager reads the trial the viewer began
                    LicenseManager licenseManager = new LicenseManager(Application.StartupPath);
                    licenseManager.SetLicenseType(LicenseManager.LicenseType.Viewer);
                    Assert.Equal(30, licenseManager.GetExpiryDateRemaining());

                    // a camera plugged in, one that sends no frame: the viewer restarts itself and starts it
                    File.WriteAllText(cameras + "cam1.txt", "");
                    // the empty file is the camera that sends no frame; the second start is the
                    // restart it causes
                    Assert.True(TestSupport.PumpUntil(() => Starts(MainWindow.Log()) == 2 && MainWindow.Log().Contains("Started device[0]"), 30000), MainWindow.Log());
                    // the restart follows from one camera now against none stored
                    Assert.Contains("currentValidDeviceCount=1,storedValidDeviceCount=0", MainWindow.Log());

                    // no frame from it for 60 seconds: checked every 30 seconds, it restarts itself again
                    Assert.True(TestSupport.PumpUntil(() => Starts(MainWindow.Log()) == 3, 60000), MainWindow.Log());
                    Assert.Contains("No frame for 60 seconds, restart itself", MainWindow.Log());
                }
                finally
                {
                    // -f matches the whole command line, which holds the exe path
                    Run("pkill", "-f " + exe);
                    // pgrep exits non-zero once no such process is left; this waits at most 10
                    // seconds and asserts nothing
                    TestSupport.PumpUntil(() => Run("pgrep", "-f " + exe) != 0, 10000);
                }
            }
        }

        [Fact]
        public void OnlyARegisteredCopyRecordsAndExpiredDaysAreDeleted()
        {
            string recordingPath = NewFolder();
            // the day folders this test expects sit under this root
            string root = Path.Combine(recordingPath, "GarraRexMSMViewer", "Recording", "1") + Path.DirectorySeparatorChar;
            using (MainWindow viewer = new MainWindow(TestSupport.NORMAL_READING))
            {
                List<GarraRexDeviceSetting> settings = new List<GarraRexDeviceSetting>();
                for (int i = 0; i < 3; i++)
                {
                    settings.Add(new GarraRexDeviceSetting());
                    settings[i].Idx = i;
                    settings[i].RecordingPath = recordingPath;
                }
                GarraRexDeviceSetting.SaveSetting(MainWindow.DATA_PATH, settings);
                viewer.Start();
                Assert.True(TestSupport.PumpUntil(() => viewer.Label("videoPanel1", "lblStatus").Text == "Live", 5000));
                // a second with no condition, giving an unregistered copy the time to begin
                // recording if it would
                TestSupport.PumpUntil(() => false, 1000);
                Assert.Equal("Recording: Off", viewer.Label("videoPanel1", "lblRecording").Text);
                Assert.False(Directory.Exists(root));
            }

            // a registered copy leaves its cameras' recording allowed
            string cameras = NewFolder();
            File.WriteAllText(cameras + "cam1.txt", TestSupport.NORMAL_READING + "\n");
            // set before the devices are listed, so the list holds cam1
            Environment.SetEnvironmentVariable(TestSupport.CAMERA_FOLDER_VARIABLE, cameras);
            DsDevice device = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice)[0];
            GarraRexDeviceSetting setting = new GarraRexDeviceSetting();
            setting.RecordingPath = recordingPath;
            // two days kept: below, the folder three days old goes and the one two days old stays
            setting.DaysToKeepRecord = 2;
            // one clock reading, so every folder name uses the same day
            DateTime today = DateTime.Now;
            using (Form form = new Form())
            {
                Panel panel = new Panel();
                form.Controls.Add(panel);
                form.Show();
                GarraRexDevice camera = new GarraRexDevice(0, device, panel, setting);
                try
                {
                    Assert.True(camera.Start(device));
                    // a second and a half of frames, so older images exist besides the current one
                    TestSupport.PumpUntil(() => false, 1500);
                    // an image not kept as one of the last seconds' is released once the next frame replaces it
                    GarraRexDevice.ImageInfo replaced = null;
                    // the assignment in the lambda keeps the image last checked: the current one,
                    // once it isn't among the last 10 kept
                    Assert.True(TestSupport.PumpUntil(() => !camera.GetLastImageList(10).Contains(replaced = camera.GetLastImageInfo()), 1000));
                    Assert.True(TestSupport.PumpUntil(() => camera.GetLastImageInfo() != replaced, 1000));
                    // reading Width of a disposed image throws ArgumentException
                    Assert.Throws<ArgumentException>(() => replaced.m_img.Width);
                    Directory.CreateDirectory(root + today.AddDays(-3).ToString("yyyy_MM_dd"));
                    Directory.CreateDirectory(root + today.AddDays(-2).ToString("yyyy_MM_dd"));
                    // the handler is private and is called at once through reflection instead of
                    // waiting for its timer; if it is renamed, GetMethod returns null
                    typeof(GarraRexDevice).GetMethod("m_deleteExpiredRecordTimer_Elapsed", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(camera, new object[] { null, EventArgs.Empty });
                    Assert.False(Directory.Exists(root + today.AddDays(-3).ToString("yyyy_MM_dd")));
                    Assert.True(Directory.Exists(root + today.AddDays(-2).ToString("yyyy_MM_dd")));
                }
                finally
                {
                    // in finally so the capture is closed even when an assertion fails
                    camera.CloseInterfaces();
                }
                panel.Width += 10; // the closed camera no longer follows its panel

                // a recording folder that can't be made: the camera doesn't start and its stream is stopped
                setting.RecordingPath = recordingPath + "file";
                // a file stands where the recording folders' parent would be, so they can't be
                // made
                File.WriteAllText(setting.RecordingPath, "");
                GarraRexDevice failing = new GarraRexDevice(0, device, panel, setting);
                int frames = 0;
                failing.OnFrameReadyEvent += (sender, idx, image, currentTemp, maxTemp, emissivity) => frames++;
                Assert.False(failing.Start(device));
                // frames counted at the failed start; none may follow in the next half second
                int framesAtFailure = frames;
                TestSupport.PumpUntil(() => false, 500);
                Assert.Equal(framesAtFailure, frames);
            }

            // a new file each ten minutes, in the folder of its day and hour
            string[] recordings = Directory.GetFiles(root, "*.mp4", SearchOption.AllDirectories);
            Assert.NotEmpty(recordings);
            foreach (string mp4 in recordings)
            {
                DateTime started = DateTime.ParseExact(Path.GetFileNameWithoutExtension(mp4), "yyyy_MM_dd_HH_mm_ss_fff", CultureInfo.InvariantCulture);
                // the hour folder has no leading zero: a file started at 09:05 goes in folder 9
                Assert.Equal(root + started.ToString("yyyy_MM_dd") + Path.DirectorySeparatorChar + started.Hour, Path.GetDirectoryName(mp4));
            }
            // at least one file holds data
            Assert.Contains(recordings, mp4 => new FileInfo(mp4).Length > 0);
        }

        [Fact]
        public void SavedUsbMappingsPutCamerasBackInTheirSlotsWithinTheAllowedCount()
        {
            string cameras = NewFolder();
            // three cameras that send frames
            foreach (string name in new[] { "cama", "camb", "camc" })
            {
                File.WriteAllText(cameras + name + ".txt", TestSupport.NORMAL_READING + "\n");
            }
            Environment.SetEnvironmentVariable(TestSupport.CAMERA_FOLDER_VARIABLE, cameras);
            string dataPath = NewFolder();
            DsDevice[] all = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);
            DsDevice a = all[0], b = all[1], c = all[2];
            // the three slots as letters, "-" for an empty one, with the given allowed count
            Func<Dictionary<string, int>, int, string> slots = (mapping, allowed) => string.Join(",",
                DeviceSortingManager.GetSortedDeviceArrayBySetting(mapping, 3, allowed).Select(device =>
                    device.DevicePath == a.DevicePath ? "a" : device.DevicePath == b.DevicePath ? "b" : device.DevicePath == c.DevicePath ? "c" : "-"));

            // as FormMain's sorted devices are saved on closing: an empty slot is not kept
            USBAndGarraRexDeviceSettingMapping.SaveSetting(dataPath, new DsDevice[] { c, new DsDevice(null), b });
            Dictionary<string, int> saved = USBAndGarraRexDeviceSettingMapping.LoadSetting(dataPath);
            // saved indices are the array positions: the empty slot is skipped and b keeps 2
            Assert.Equal(new Dictionary<string, int> { { c.DevicePath, 0 }, { b.DevicePath, 2 } }, saved);
            // the unmapped a fills the free slot 1
            Assert.Equal("c,a,b", slots(saved, 3));
            // with two allowed, c and b keep their saved slots and a gets none
            Assert.Equal("c,-,b", slots(saved, 2));

            Dictionary<string, int> clash = new Dictionary<string, int>();
            clash.Add(a.DevicePath, 1);
            clash.Add(c.DevicePath, 1);
            // a keeps slot 1; c, losing the clash, is placed like an unmapped camera, after b in
            // slot 0
            Assert.Equal("b,a,c", slots(clash, 3));

            File.Delete(cameras + "camc.txt");
            // c is gone: slot 0 goes to the unmapped a, slot 1 stays empty and b keeps slot 2
            Assert.Equal("a,-,b", slots(saved, 3));
        }
    }
}
