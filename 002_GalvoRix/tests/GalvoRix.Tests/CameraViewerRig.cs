using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DirectShowLib;
using GalvoRix.Database;

namespace GalvoRix.Tests
{
    // The camera side of the viewer wired as FormMain wires it (its constructor, m_delayLoadingTimer_Tick,
    // InitDevice and the device and event handlers), on a plain form: FormMain itself is never built here.
    internal sealed class CameraViewerRig : IDisposable
    {
        public const string CAMERA_FOLDER_VARIABLE = "DIRECTSHOW_STANDIN_CAMERAS";
        public const string NORMAL_READING = "36.5 37.0 0.98";

        public readonly string DataPath;
        public readonly Form Form = new Form();
        public readonly VideoPanel[] Tiles = new VideoPanel[3];
        public readonly List<GarraRexDeviceSetting> Settings = new List<GarraRexDeviceSetting>();
        public readonly List<GarraRexDevice> Devices = new List<GarraRexDevice>();
        public readonly EventManager EventManager;
        public readonly DatabaseManager Database;
        public readonly PrePostEventManager PrePost;

        // dataPath stands for FormMain's ApplicationDataPath; the recordings go there too
        public CameraViewerRig(string dataPath)
        {
            DataPath = dataPath;
            Database = TestSupport.OpenDatabase(dataPath);
            PrePost = new PrePostEventManager(dataPath);
            EventManager = new EventManager(Settings);
            EventManager.OnEventChangedEvent += OnEventChanged;
            Form.ClientSize = new Size(3 * 480, 360);
            for (int i = 0; i < Tiles.Length; ++i)
            {
                GarraRexDeviceSetting setting = new GarraRexDeviceSetting();
                setting.Idx = i;
                setting.RecordingPath = dataPath;
                Tiles[i] = new VideoPanel();
                Tiles[i].Location = new Point(i * 480, 0);
                Form.Controls.Add(Tiles[i]);
                Tiles[i].Init(i, EventManager, setting);
                EventManager.AddNewEventInfo();
                Settings.Add(setting);
            }
            Form.Show();
        }

        // a folder with one camera file for each reading given, named as the DirectShow variable wants
        public static string NewCameraFolder(params string[] readings)
        {
            string folder = TestSupport.NewFolder();
            for (int i = 0; i < readings.Length; ++i)
            {
                File.WriteAllText(folder + "cam" + (char)('a' + i) + ".txt", readings[i] + "\n");
            }
            Environment.SetEnvironmentVariable(CAMERA_FOLDER_VARIABLE, folder);
            return folder;
        }

        public static int ValidCount(DsDevice[] devices)
        {
            int count = 0;
            foreach (DsDevice device in devices)
            {
                if (GarraRexDevice.IsValidDevice(device))
                {
                    count++;
                }
            }
            return count;
        }

        // m_delayLoadingTimer_Tick's InitUI, UpdateSettingUI and InitDevice loop
        public void Start(DsDevice[] devices, bool isRegistered)
        {
            for (int i = 0; i < Tiles.Length; ++i)
            {
                Tiles[i].SetIsAllowRecording(isRegistered);
                Tiles[i].UpdateSettingUI();
            }
            EventManager.UpdateSetting();
            foreach (DsDevice device in devices)
            {
                int idx = Devices.Count;
                GarraRexDevice garraRexDevice = new GarraRexDevice(idx, device, Tiles[idx].GetVideoPanel(), Settings[idx]);
                garraRexDevice.OnFrameReadyEvent += OnFrameReady;
                garraRexDevice.OnPrePostFrameReadyEvent += OnPrePostFrameReady;
                Devices.Add(garraRexDevice);
                garraRexDevice.SetIsAllowRecording(isRegistered);
                if (!garraRexDevice.Start(device))
                {
                    throw new InvalidOperationException("Cannot start device[" + idx + "]");
                }
                Tiles[idx].Start();
            }
        }

        private void OnFrameReady(object sender, int idx, Bitmap image, double currentTemp, double maxTemp, double emissivity)
        {
            if (currentTemp > 0)
            {
                Settings[idx].UseCUnit = currentTemp < 60;
            }
            Tiles[idx].SetData(currentTemp, maxTemp, emissivity, image);
            Tiles[idx].SetStatus(VideoPanel.Status.Loaded);
            EventManager.UpdateOverHeatEvent(idx, currentTemp, maxTemp, emissivity);
        }

        private void OnPrePostFrameReady(object sender, int idx, Bitmap image, double currentTemp, double maxTemp, double emissivity)
        {
            if (idx < Devices.Count)
            {
                PrePost.SavePostEventImages(idx, Devices[idx].GetLastImageInfo());
            }
        }

        private void OnEventChanged(object sender, int idx, EventInfo.EventType eventType, EventInfo.EventStatus eventStatus, double currentTemp, double rangeLow, double rangeHigh, double ems, bool useTempCUnit)
        {
            if (eventStatus == EventInfo.EventStatus.Triggering)
            {
                EventTableRow row = new EventTableRow();
                row.m_camIdx = idx;
                row.m_detectedTemp = (float)currentTemp;
                row.m_eventDateTime = DateTime.Now;
                row.m_eventType = eventType;
                row.m_useTempCUnit = useTempCUnit;
                row.m_triggerRangeMin = (float)rangeLow;
                row.m_triggerRangeHigh = (float)rangeHigh;
                Database.AddEventTableRow(row);
                PrePost.SavePreEventImages(idx, Devices[idx], row);
                PrePost.SaveTriggerEventImages(idx, Devices[idx], row);
            }
        }

        // FormMain's CloseAllDevices and the rest of CloseHandle; a sound left playing is stopped
        public void Dispose()
        {
            foreach (GarraRexDevice device in Devices)
            {
                device.OnFrameReadyEvent -= OnFrameReady;
                device.OnPrePostFrameReadyEvent -= OnPrePostFrameReady;
                device.CloseInterfaces();
            }
            foreach (GarraRexDeviceSetting setting in Settings)
            {
                setting.EnableAlertSound = false;
            }
            EventManager.UpdateSetting();
            Database.Close();
            Form.Dispose();
        }
    }
}
