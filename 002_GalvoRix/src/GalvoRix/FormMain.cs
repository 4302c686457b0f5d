/*
 * Main window that finds capture devices, starts one GarraRexDevice per device inside one of three
 * VideoPanels, stores triggering events in the database and lists the most recent ones. The
 * constructor prepares logging, the database, per-panel settings and the two index mappings. Load
 * then starts m_delayLoadingTimer, whose tick reads the license, sorts the devices, lays out the
 * columns and starts each device, rescheduling itself when a start fails. Afterwards a 2-second
 * timer watches for newly valid devices and a 30-second timer watches for stalled frames. Either
 * condition, like a completed license change, runs CloseHandle and then restarts the process.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DirectShowLib;
using MelveTix;
using System.Diagnostics;
using GalvoRix.Database;

namespace GalvoRix
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Kept static so the instance field initializer of m_maxGarraRexDeviceAllowed can read it.
        /// It also serves as the modulus when the display switch walks the three video columns.
        /// </summary>
        private static int MAX_NUM_OF_DEVICE = 3;
        /// <summary>
        /// Failed starts allowed before the delayed loader stops retrying. The count is one shared
        /// budget across all devices, not a budget per device. With the 5000 ms delay below, the
        /// retries together span about 60 seconds.
        /// </summary>
        private int MAX_NUM_OF_RETRY_RELOAD_DEVICE = 12; 
        private int RETRY_RELOAD_DELAY_IN_MSEC = 5000; //5 sec
        /// <summary>
        /// Started devices, in start order. InitDevice uses the list's current count as both the
        /// device index and the panel/setting index. Event and frame handlers therefore index this
        /// list with the same idx they receive.
        /// </summary>
        private List<GarraRexDevice> m_garraRexDeviceList = new List<GarraRexDevice>();
        /// <summary>
        /// Sorted device array from the most recent delayed-loading tick. It stays null until that
        /// first tick runs, and the device-change timer does nothing while it is null.
        /// </summary>
        private DsDevice[] m_devices;
        private VideoPanel[] mVideoPanel;
        private int m_retryCount = 0;
        private Timer m_delayLoadingTimer = new Timer();
        private Timer m_licenseCheckTimer = new Timer();
        private Timer m_checkIsCaptureDeviceChangedTimer = new Timer();
        /// <summary>
        /// A System.Timers.Timer rather than a Forms timer. SynchronizingObject is set to this form
        /// in the constructor, so Elapsed still runs on the UI thread.
        /// </summary>
        private System.Timers.Timer m_checkisFrameReadyTimer = new System.Timers.Timer();
        /// <summary>
        /// Delegates used with BeginInvoke to move list updates onto the UI thread when a call
        /// arrives from another thread.
        /// </summary>
        public delegate void UpdateEventInfoDelegate();
        public delegate void AddEventInfoToUIDelegate(EventTableRow row);
        /// <summary>
        /// Index of the last device that started successfully, or -1 when none has started. A retry
        /// tick resumes from the next index, so devices that already started are not started again.
        /// </summary>
        private int m_lastConnectedDeviceIdx = -1;
        private LicenseManager m_licenseManager = new LicenseManager(Application.StartupPath);
        private EventManager m_eventManager;
        private List<GarraRexDeviceSetting> m_garraRexDeviceSettingList = new List<GarraRexDeviceSetting>();
        private PrePostEventManager m_prePostEventManager;
        private DatabaseManager m_databaseManager = new DatabaseManager();
        private AsyncLogWriterForm m_asyncLogWriterForm = new AsyncLogWriterForm();
        private string ApplicationDataPath = EnvironmentManager.GetCommonDocumentsPath() + Path.DirectorySeparatorChar + "GalvoRix" + Path.DirectorySeparatorChar;
        private FormEventViewer m_formEventViewer;
        /// <summary>
        /// When true, the next delayed-loading tick calls Application.Exit instead of loading
        /// devices. It is set when another instance cannot be ended, when the database fails to
        /// connect, and on every restart path.
        /// </summary>
        private bool m_isNeedToClose  =false;
        /// <summary>
        /// Set before a process restart. It makes the constructor return early after RunAsDemo has
        /// asked for an elevated restart.
        /// </summary>
        private bool m_isNeedToRestart = false;
        /// <summary>
        /// How many devices may be used: the full three when the license is registered, otherwise
        /// 1. It is recomputed on each delayed-loading tick.
        /// </summary>
        private int m_maxGarraRexDeviceAllowed = MAX_NUM_OF_DEVICE;
        /// <summary>
        /// Non-null while a FormCamSetting dialog is open, so the frame handler can push automatic
        /// unit changes into the dialog as they happen.
        /// </summary>
        private FormCamSetting m_formCamSetting = null;
        /// <summary>
        /// Loaded from disk, keyed by a string per device and mapped to a setting index. It is
        /// passed to DeviceSortingManager to order the detected devices, and the current device
        /// array is written back in CloseHandle.
        /// </summary>
        private Dictionary<string, int> m_devicesAndGarraRexDeviceSettingIdxDict = new Dictionary<string, int>();
        /// <summary>
        /// Maps a setting/panel index to the column of tableLayoutPanelVideo it occupies. The
        /// display switch swaps entries here, and the map is saved in CloseHandle.
        /// </summary>
        private Dictionary<int, int> m_garraRexDeviceSettingIdxAndDisplayIdxDict = new Dictionary<int, int>();
        /// <summary>
        /// Ensures InitUI runs its layout only once, even though the delayed-loading tick repeats
        /// on every retry.
        /// </summary>
        private bool m_isInitedUI = false;
        /// <summary>
        /// Steps of the registration dialog sequence in btnLicense_Click. Each step's dialog result
        /// selects the next step.
        /// </summary>
        private enum RegState
        {
            None,
            Selection,
            UserLogin,
            UserRegistration,
            LicenseRegistration,
            Reregistration,
            Exit,
        };
        /// <summary>
        /// Not reset to None after a click. A later click still shows the selection dialog, and
        /// that dialog overwrites whatever state is left over.
        /// </summary>
        private RegState m_regState = RegState.None;

        private bool m_isViewerRegistered = false;
        private bool m_isViewerInTrial = false;
       
        public FormMain()
        {
            InitializeComponent();
            // Appends the build label to the designer title.
            this.Text = this.Text + " (1.0.8)";

            //create log folder
            if (!Directory.Exists(ApplicationDataPath))
            {
                Directory.CreateDirectory(ApplicationDataPath);
                EnvironmentManager.ChangeDirectoryToFullAccessRightToEveryone(ApplicationDataPath);
            }

            // Logging is started first so that every later step, including failures, can be
            // logged.
            m_asyncLogWriterForm.SetLogPath(ApplicationDataPath);
            m_asyncLogWriterForm.StartLogWriter();
            m_asyncLogWriterForm.Visible = false;

            AsyncLogWriter.logMessage(this, "Open Software version=1.0.8");

            // Ends every other process with this executable's name so that only this instance
            // runs. If that throws, the instance marks itself to close, and it exits on the first
            // delayed-loading tick.
            try
            {
                Process[] processRunning = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
                if (processRunning.Length > 1)
                {
                    Process current = Process.GetCurrentProcess();
                    for (int i = 0; i < processRunning.Length; i++)
                    {
                        if (processRunning[i].Id != current.Id)
                        {
                            processRunning[i].Kill();
                        }
                    }
                }
            }
            catch
            {
                m_isNeedToClose = true;
            }

            // With no database file in the data folder, this is treated as a first run. RunAsDemo
            // either copies the database or asks to restart with administrator rights.
            if (!File.Exists(ApplicationDataPath + "database.sdf"))
            {
                AsyncLogWriter.logMessage(this, "Database file not exist");
                RunAsDemo();               
            }

            // RunAsDemo has begun an elevated restart, so the rest of setup is skipped. The
            // delayed-loading timer still starts in Load and exits because m_isNeedToClose is set.
            if (m_isNeedToRestart)
            {
                return;
            }

            if (!m_databaseManager.Connect(ApplicationDataPath))
            {
                m_isNeedToClose = true;
            }

            // Everything below needs a working database. If the connection failed, panels,
            // settings and mappings stay unset, and the close flag ends the app on the first tick.
            if (!m_isNeedToClose) //load if the database is not damaged
            {
                m_prePostEventManager = new PrePostEventManager(ApplicationDataPath);

                m_formEventViewer = new FormEventViewer(m_prePostEventManager, m_databaseManager);
                
                m_eventManager = new EventManager(m_garraRexDeviceSettingList);
                m_eventManager.OnEventChangedEvent += new EventManager.EventChangedEvent(m_eventManager_OnEventChangedEvent);

                mVideoPanel = new VideoPanel[] { videoPanel1, videoPanel2, videoPanel3 };
                // Returns null when no saved settings exist. In that case each panel gets a
                // default setting whose Idx is its panel index.
                List<GarraRexDeviceSetting> settings = GarraRexDeviceSetting.LoadSetting(ApplicationDataPath);                
                for (int i = 0; i < mVideoPanel.Length; ++i)
                {
                    GarraRexDeviceSetting garraRexDeviceSetting = null;
                    if (settings == null)
                    {
                        garraRexDeviceSetting = new GarraRexDeviceSetting(); //default
                        garraRexDeviceSetting.Idx = i;
                    }
                    else
                    {
                        garraRexDeviceSetting = settings[i];
                    }
                    // Each pass also adds one event-info slot to m_eventManager and one setting to
                    // the list. Panel i, event slot i and setting i therefore share the same
                    // index.
                    mVideoPanel[i].Init(i, m_eventManager, garraRexDeviceSetting);
                    mVideoPanel[i].OnSettingClickedEvent += new VideoPanel.SettingClickedEvent(FormMain_OnSettingClickedEvent);
                    mVideoPanel[i].OnSwitchDisplayClickedEvent += new VideoPanel.SwitchDisplayClickedEvent(FormMain_OnSwitchDisplayClickedEvent);
                    m_eventManager.AddNewEventInfo();
                    m_garraRexDeviceSettingList.Add(garraRexDeviceSetting);
                }

                m_devicesAndGarraRexDeviceSettingIdxDict = USBAndGarraRexDeviceSettingMapping.LoadSetting(ApplicationDataPath);
                // The display mapping is loaded with the panel count (3).
                m_garraRexDeviceSettingIdxAndDisplayIdxDict = DisplayAndGarraRexDeviceSettingMapping.LoadSetting(ApplicationDataPath, mVideoPanel.Length);
            }

            // First tick fires 50 ms after Load, so devices are opened after the form has been
            // shown. Failed starts later raise this interval to RETRY_RELOAD_DELAY_IN_MSEC.
            m_delayLoadingTimer.Interval = 50;
            m_delayLoadingTimer.Tick += new EventHandler(m_delayLoadingTimer_Tick);
            // 1000*60*60*24 = 86,400,000 ms, so the license is rechecked once a day.
            m_licenseCheckTimer.Interval = 1000 * 60 * 60 * 24;  //24 hours
            m_licenseCheckTimer.Tick += new EventHandler(m_licenseCheckTimer_Tick);
            m_checkIsCaptureDeviceChangedTimer.Interval = 2000; //2 secs
            m_checkIsCaptureDeviceChangedTimer.Tick += new EventHandler(m_checkIsCaptureDeviceChangedTimer_Tick);
            m_checkisFrameReadyTimer.Interval = 30000; //30 seconds
            m_checkisFrameReadyTimer.SynchronizingObject = this;
            m_checkisFrameReadyTimer.Elapsed += new System.Timers.ElapsedEventHandler(m_checkisFrameReadyTimer_Elapsed);
        }

        /// <summary>
        /// Watchdog for stalled video, running every 30 seconds. If any valid device's last frame
        /// is 60 seconds or more old, it closes everything and restarts the process. It stops at
        /// the first stalled device. Example: a last frame 65 s ago makes diff 00:01:05, which is
        /// at least 60 s, so the process restarts.
        /// </summary>
        void m_checkisFrameReadyTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            AsyncLogWriter.logMessage(this, "m_checkisFrameReadyTimer_Elapsed");
            for (int i = 0; i < m_garraRexDeviceList.Count; ++i)
            {
                if (m_garraRexDeviceList[i].IsValidDevice())
                {
                    TimeSpan diff = DateTime.Now - m_garraRexDeviceList[i].m_lastFrameDateTime;
                    AsyncLogWriter.logMessage(this, "m_checkisFrameReadyTimer_Elapsed, diff=" + diff + ",m_garraRexDeviceList[i].m_lastFrameDateTime=" + m_garraRexDeviceList[i].m_lastFrameDateTime);
                    if (diff >= TimeSpan.FromSeconds(60))
                    {
                        AsyncLogWriter.logMessage(this, "No frame for 60 seconds, restart itself");
                        AsyncLogWriter.logError(this, "No frame for 60 seconds, restart itself");
                        m_isNeedToRestart = true;
                        m_isNeedToClose = true;
                        CloseHandle();
                        EnvironmentManager.Restart();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Polls every 2 seconds. The timer is stopped during the check and restarted only when no
        /// restart was triggered, so ticks never overlap. Only an increase in the count of valid
        /// devices forces a restart. A decrease just keeps the frame watchdog running or stops it,
        /// depending on the count stored at load time.
        /// </summary>
        void m_checkIsCaptureDeviceChangedTimer_Tick(object sender, EventArgs e)
        {
            m_checkIsCaptureDeviceChangedTimer.Stop();
            bool found = false;
            if (m_devices != null)
            {
                // Re-sorts the currently attached devices the same way the loader did, so the two
                // valid counts are comparable. Example: 1 stored and 2 current means a device was
                // plugged in, so the process restarts to use it.
                DsDevice[] devices = DeviceSortingManager.GetSortedDeviceArrayBySetting(m_devicesAndGarraRexDeviceSettingIdxDict, mVideoPanel.Length, m_maxGarraRexDeviceAllowed);
                int currentValidDeviceCount = GetValidDeviceCount(devices);
                int storedValidDeviceCount = GetValidDeviceCount(m_devices);
                if (currentValidDeviceCount > storedValidDeviceCount)
                {
                    found = true;
                    AsyncLogWriter.logMessage(this, "currentValidDeviceCount=" + currentValidDeviceCount + ",storedValidDeviceCount=" + storedValidDeviceCount);
                    AsyncLogWriter.logError(this, "currentValidDeviceCount=" + currentValidDeviceCount + ",storedValidDeviceCount=" + storedValidDeviceCount);
                    m_isNeedToRestart = true;
                    m_isNeedToClose = true;
                    CloseHandle();
                    EnvironmentManager.Restart();
                }

                // The frame watchdog is driven by the stored device array, not the fresh one. It
                // runs only when at least one valid device was present at load.
                if (storedValidDeviceCount > 0)
                {
                    if (!m_checkisFrameReadyTimer.Enabled)
                    {
                        AsyncLogWriter.logMessage(this, "m_checkisFrameReadyTimer start");
                        m_checkisFrameReadyTimer.Start();
                    }
                }
                else
                {
                    m_checkisFrameReadyTimer.Stop();
                    AsyncLogWriter.logMessage(this, "m_checkisFrameReadyTimer stop");
                }
            }
            if (!found)
            {
                m_checkIsCaptureDeviceChangedTimer.Start();
            }
        }

        /// <summary>
        /// Stops itself, rereads the license and, when neither registered nor in trial, forces the
        /// registration dialogs. If the license is still invalid after those dialogs, the main form
        /// closes. The timer is started again only when the dialogs produce a valid license.
        /// </summary>
        void m_licenseCheckTimer_Tick(object sender, EventArgs e)
        {
            m_licenseCheckTimer.Stop();
            AsyncLogWriter.logMessage(this, "m_licenseCheckTimer_Tick");
            LoadLicenseSettings();
            if (!m_isViewerRegistered && !m_isViewerInTrial)
            {
                MessageBox.Show(this, "Software is expired, please register your software", "License expired", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                btnLicense_Click(this, null);

                if (!m_isViewerRegistered && !m_isViewerInTrial)
                {
                    this.Close();
                }
                else
                {
                    m_licenseCheckTimer.Start();
                }
            }
        }

        /// <summary>
        /// Only a transition to Triggering creates a record. The row is stored first so that both
        /// the main list and the event viewer, which reread the database, include it. Then the
        /// pre-event and trigger images are saved from the device at the same index.
        /// </summary>
        void m_eventManager_OnEventChangedEvent(object sender, int idx, EventInfo.EventType eventType, EventInfo.EventStatus eventStatus, double currentTemp, double rangeLow, double rangeHigh, double ems, bool useTempCUnit)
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
                m_databaseManager.AddEventTableRow(row);
                UpdateEventInfo();
                m_formEventViewer.UpdateEventInfo();
                m_prePostEventManager.SavePreEventImages(idx, m_garraRexDeviceList[idx], row);
                m_prePostEventManager.SaveTriggerEventImages(idx, m_garraRexDeviceList[idx], row);
            }
        }

        /// <summary>
        /// Creates the device for the next free slot, with slot = current list count, and wires its
        /// events. The device is added before Start so it is in the list at the matching index when
        /// events arrive. On failure it is unwired and removed, which frees the slot for the retry.
        /// </summary>
        private bool InitDevice(DsDevice device)
        {
            AsyncLogWriter.logMessage(this, "InitDevice=" + device.DevicePath);
            int deviceListCnt = m_garraRexDeviceList.Count;
            GarraRexDevice garraRexDevice = new GarraRexDevice(m_garraRexDeviceList.Count, device, mVideoPanel[deviceListCnt].GetVideoPanel(), m_garraRexDeviceSettingList[deviceListCnt]);
            garraRexDevice.OnStatusChangedEvent += new GarraRexDevice.StatusChangedEvent(garraRexDevice_OnStatusChangedEvent);
            garraRexDevice.OnFrameReadyEvent += new GarraRexDevice.FrameReadyEvent(garraRexDevice_OnFrameReadyEvent);
            garraRexDevice.OnPrePostFrameReadyEvent += new GarraRexDevice.PrePostFrameReadyEvent(garraRexDevice_OnPrePostFrameReadyEvent);
            m_garraRexDeviceList.Add(garraRexDevice);
            // Recording is allowed only for a registered license. Trial and unregistered runs can
            // view but not record.
            garraRexDevice.SetIsAllowRecording(m_isViewerRegistered);
            if (!garraRexDevice.Start(device)) //it cannot be started
            {
                AsyncLogWriter.logMessage(this, "Cannot start device[" + deviceListCnt + "]");
                garraRexDevice.OnStatusChangedEvent -= garraRexDevice_OnStatusChangedEvent;
                garraRexDevice.OnFrameReadyEvent -= garraRexDevice_OnFrameReadyEvent;
                garraRexDevice.OnPrePostFrameReadyEvent -= garraRexDevice_OnPrePostFrameReadyEvent;
                m_garraRexDeviceList.Remove(garraRexDevice);
                m_retryCount++;
                // Within the retry budget, the loader is rescheduled 5 s later and false stops the
                // caller's loop. Once the budget is used up, execution falls through to return
                // true, so the caller continues with the next device in the same slot.
                if (m_retryCount <= MAX_NUM_OF_RETRY_RELOAD_DEVICE)
                {
                    AsyncLogWriter.logMessage(this, "Retry reload device[" + deviceListCnt + "]");
                    m_delayLoadingTimer.Interval = RETRY_RELOAD_DELAY_IN_MSEC;
                    m_delayLoadingTimer.Start();
                    return false;
                }
            }
            else
            {
                AsyncLogWriter.logMessage(this, "Started device[" + deviceListCnt + "]");
                m_lastConnectedDeviceIdx = deviceListCnt;
                mVideoPanel[deviceListCnt].Start();
            }
            return true;
        }

        /// <summary>
        /// Runs once 50 ms after Load and again for each retry. Each run first honors a pending
        /// close, refreshes the license and device limit, and sorts devices. It then starts devices
        /// from just after the last successful one. The device-change watcher is started after
        /// every run, including runs that scheduled a retry.
        /// </summary>
        void m_delayLoadingTimer_Tick(object sender, EventArgs e)
        {
            m_delayLoadingTimer.Stop();
            if (m_isNeedToClose)
            {
                Application.Exit();
                return;
            }

            LoadLicenseSettings();
            m_licenseCheckTimer.Start();
            // An unregistered or trial run passes 1 as the limit to the sorter, so only one device
            // is loaded.
            m_maxGarraRexDeviceAllowed = m_isViewerRegistered ? MAX_NUM_OF_DEVICE : 1;
            m_devices = DeviceSortingManager.GetSortedDeviceArrayBySetting(m_devicesAndGarraRexDeviceSettingIdxDict, mVideoPanel.Length, m_maxGarraRexDeviceAllowed);
            AsyncLogWriter.logMessage(this, "Detected devices=" + m_devices.Length);
            InitUI();
            // Example: if device 0 started and device 1 failed, m_lastConnectedDeviceIdx is 0, so
            // the retry tick starts at index 1.
            int start = m_lastConnectedDeviceIdx + 1;
            if(m_lastConnectedDeviceIdx == -1)
                start = 0;
            AsyncLogWriter.logMessage(this, "First device idx is " + start);
            for (int i = start; i < m_devices.Length; i++)
            {
                if (!InitDevice(m_devices[i]))
                {
                    break;
                }
            }

            m_checkIsCaptureDeviceChangedTimer.Start();
        }

        /// <summary>
        /// Counts entries in the array that pass the static GarraRexDevice.IsValidDevice check. An
        /// empty array gives 0.
        /// </summary>
        private int GetValidDeviceCount(DsDevice[] deviceList)
        {
            int cnt = 0;
            for (int i = 0; i < deviceList.Length; ++i)
            {
                if (GarraRexDevice.IsValidDevice(deviceList[i]))
                {
                    cnt++;
                }
            }
            return cnt;
        }

        /// <summary>
        /// One-time layout based on the first device scan. Each valid device's column gets an equal
        /// share of the width and invalid ones get 0. The share uses integer division: 100/3 = 33
        /// and 100/2 = 50. With only one visible panel, the switch-display buttons are disabled on
        /// all panels.
        /// </summary>
        private void InitUI()
        {
            if (!m_isInitedUI)
            {
                m_isInitedUI = true;
                int cnt = GetValidDeviceCount(m_devices);            
                if (cnt > 0)
                {
                    for (int i = 0; i < m_devices.Length; ++i)
                    {
                        if (GarraRexDevice.IsValidDevice(m_devices[i]))
                        {
                            // Column i is paired with device i of the sorted array, so this relies
                            // on the sorter placing devices at their display positions.
                            tableLayoutPanelVideo.ColumnStyles[i].Width = 100 / cnt;
                        }
                        else
                        {
                            tableLayoutPanelVideo.ColumnStyles[i].Width = 0;
                        }
                    }

                    if (cnt == 1)
                    {
                        for (int i = 0; i < mVideoPanel.Length; ++i)
                        {
                            mVideoPanel[i].UpdateSwitchDisplayBtnUI(false);
                        }
                    }
                }
                else
                {
                    tableLayoutPanelVideo.ColumnStyles[0].Width = 100;
                    tableLayoutPanelVideo.ColumnStyles[1].Width = 0;
                    tableLayoutPanelVideo.ColumnStyles[2].Width = 0;
                    for (int i = 0; i < mVideoPanel.Length; ++i)
                    {
                        mVideoPanel[i].UpdateSwitchDisplayBtnUI(false);
                    }

                    // The parameters 10 and false are passed through to AutoHideMessageBox.
                    new AutoHideMessageBox(Location, Size, "Warning", "No GarraRex MS1400T is detected.", 10, false).Show();
                }
                tableLayoutPanelVideo.Refresh();

                for (int i = 0; i < mVideoPanel.Length; ++i)
                {
                    mVideoPanel[i].SetIsAllowRecording(m_isViewerRegistered);
                }

                UpdateSettingUI();
            }
        }

        /// <summary>
        /// When setup succeeded, the settings, the event list and the panel columns are applied
        /// before the delayed device loading. The timer starts in every case, because its first
        /// tick handles a pending close.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e)
        {
            if (!m_isNeedToClose)
            {
                UpdateSettingUI();
                UpdateEventInfo();
                UpdateVideoPanelPositionBaseOnDeviceSetting();
            }
            m_delayLoadingTimer.Start();
        }

        /// <summary>
        /// Rebuilds the alarm list from the first page of database rows instead of appending, so it
        /// always mirrors the stored history. Calls from other threads are re-posted to the UI
        /// thread with BeginInvoke and return at once.
        /// </summary>
        private void UpdateEventInfo()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateEventInfoDelegate(UpdateEventInfo));
            }
            else
            {
                listViewEventInfo.BeginUpdate();
                listViewEventInfo.Items.Clear();
                // The page size is shared with FormEventViewer, so the list holds at most one
                // viewer page of rows.
                List<EventTableRow> rowList = m_databaseManager.GetEventTableRow(0, FormEventViewer.MAX_HISTORY_PER_PAGE, true);
                for (int i = 0; i < rowList.Count; ++i)
                {
                    AddEventInfoToUI(rowList[i]);
                }

                listViewEventInfo.EndUpdate();
            }
        }

        /// <summary>
        /// The camera column is 1-based: m_camIdx 0 is shown as "1". The row is kept in Tag so a
        /// double-click can open it in the viewer.
        /// </summary>
        public void AddEventInfoToUI(EventTableRow row)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new AddEventInfoToUIDelegate(AddEventInfoToUI), new object[] { row });
            }
            else
            {
                ListViewItem item = new ListViewItem((row.m_camIdx + 1).ToString());
                item.Tag = row;
                item.SubItems.Add(row.m_eventDateTime.ToString("yyyy/MM/dd HH:mm:ss"));
                item.SubItems.Add(row.m_detectedTemp.ToString() + EnvironmentManager.GetUnitString(row.m_useTempCUnit));
                listViewEventInfo.Items.Add(item);
            }
        }

        /// <summary>
        /// Picks the temperature unit for the panel automatically. A reading of 60 or more turns
        /// UseCUnit off. A positive reading below 60 turns it on. A reading of 0 or less leaves it
        /// unchanged. If a settings dialog is open and the unit flips, the dialog receives the new
        /// setting. Example: currentTemp 75 with UseCUnit true sets it to false. The frame is then
        /// shown and passed to the overheat check.
        /// </summary>
        void garraRexDevice_OnFrameReadyEvent(object sender, int idx, Bitmap image, double currentTemp, double maxTemp, double emissivity)
        {
            if (currentTemp > 0)
            {
                if (currentTemp >= 60)
                {
                    if (m_formCamSetting != null && m_garraRexDeviceSettingList[idx].UseCUnit)
                    {
                        m_garraRexDeviceSettingList[idx].UseCUnit = false;
                        m_formCamSetting.SetSettings(m_garraRexDeviceSettingList[idx]);                        
                    }
                    m_garraRexDeviceSettingList[idx].UseCUnit = false;                   
                }
                else
                {
                    if (m_formCamSetting != null && !m_garraRexDeviceSettingList[idx].UseCUnit)
                    {
                        m_garraRexDeviceSettingList[idx].UseCUnit = true;
                        m_formCamSetting.SetSettings(m_garraRexDeviceSettingList[idx]);
                    }
                    m_garraRexDeviceSettingList[idx].UseCUnit = true;
                }
            }
            mVideoPanel[idx].SetData(currentTemp, maxTemp, emissivity, image);
            mVideoPanel[idx].SetStatus(VideoPanel.Status.Loaded);
            m_eventManager.UpdateOverHeatEvent(idx, currentTemp, maxTemp, emissivity);
        }

        /// <summary>
        /// The index check keeps a frame from a device that is not, or no longer, in the list from
        /// being used. The image saved comes from the device's last image info, not from the image
        /// argument.
        /// </summary>
        void garraRexDevice_OnPrePostFrameReadyEvent(object sender, int idx, Bitmap image, double currentTemp, double maxTemp, double emissivity)
        {
            if (idx < m_garraRexDeviceList.Count)
            {
                m_prePostEventManager.SavePostEventImages(idx, m_garraRexDeviceList[idx].GetLastImageInfo());
            }
        }

        void garraRexDevice_OnStatusChangedEvent(object sender, int idx, GarraRexDevice.Status status)
        {
        }

        /// <summary>
        /// Handlers are removed before each device's interfaces are closed, so no event reaches the
        /// form during teardown. The list itself is not cleared.
        /// </summary>
        private void CloseAllDevices()
        {
            AsyncLogWriter.logMessage(this, "CloseAllDevices");
            for (int i = 0; i < m_garraRexDeviceList.Count; ++i)
            {
                m_garraRexDeviceList[i].OnStatusChangedEvent -= garraRexDevice_OnStatusChangedEvent;
                m_garraRexDeviceList[i].OnFrameReadyEvent -= garraRexDevice_OnFrameReadyEvent;
                m_garraRexDeviceList[i].OnPrePostFrameReadyEvent -= garraRexDevice_OnPrePostFrameReadyEvent;
                m_garraRexDeviceList[i].CloseInterfaces();
            }
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            CloseHandle();
        }

        /// <summary>
        /// Shared teardown for closing and every restart path. Timers stop first so no tick runs
        /// while devices and the database close. The mappings are saved only when they exist.
        /// Devices are closed before logging stops, and the database is closed last.
        /// </summary>
        private void CloseHandle()
        {
            m_checkIsCaptureDeviceChangedTimer.Stop();
            m_licenseCheckTimer.Stop();
            m_delayLoadingTimer.Stop();
            m_checkisFrameReadyTimer.Stop();

            if (m_devices != null)
            {
                USBAndGarraRexDeviceSettingMapping.SaveSetting(ApplicationDataPath, m_devices);
            }

            if (m_garraRexDeviceSettingIdxAndDisplayIdxDict != null)
            {
                DisplayAndGarraRexDeviceSettingMapping.SaveSetting(ApplicationDataPath, m_garraRexDeviceSettingIdxAndDisplayIdxDict);
            }

            CloseAllDevices();
            AsyncLogWriter.logMessage(this, "Closing application");
            m_asyncLogWriterForm.StopLogWriter();
            m_databaseManager.Close();
        }

        /// <summary>
        /// Requires mVideoPanel and m_eventManager, which exist only when the database connected in
        /// the constructor.
        /// </summary>
        private void UpdateSettingUI()
        {
            for (int i = 0; i < mVideoPanel.Length; ++i)
            {
                mVideoPanel[i].UpdateSettingUI();
            }
            m_eventManager.UpdateSetting();           
        }

        private void btnSetting_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens the settings dialog for one panel's setting object; the dialog edits that same
        /// object. m_formCamSetting is set while the dialog is open so the frame handler can update
        /// it. On OK, a change of recording path is copied to every valid device, and devices with
        /// recording enabled restart recording. Otherwise only this device's recording on/off is
        /// applied. In both cases the retention days are applied and all settings are saved.
        /// </summary>
        void FormMain_OnSettingClickedEvent(object sender, int idx)
        {
            using (FormCamSetting formCamSetting = new FormCamSetting())
            {
                m_formCamSetting = formCamSetting;
                formCamSetting.SetIsAllowRecording(m_isViewerRegistered);
                formCamSetting.SetSettings(m_garraRexDeviceSettingList[idx]);
                if (formCamSetting.ShowDialog() == DialogResult.OK)
                {
                    m_formCamSetting = null;
                    UpdateSettingUI();
                    if (formCamSetting.IsRecordingPathChange())
                    {
                        //apply recording path changes to all devices
                        for (int i = 0; i < m_garraRexDeviceList.Count; ++i)
                        {
                            if (m_garraRexDeviceList[i].IsValidDevice())
                            {
                                // The clicked setting already carries the new path, so only the
                                // other devices' settings are overwritten. The path is still
                                // pushed to every valid device, including this one.
                                if (i != idx) //not the current one, because it will applied to UI already
                                {
                                    m_garraRexDeviceSettingList[i].RecordingPath = m_garraRexDeviceSettingList[idx].RecordingPath;
                                }
                                m_garraRexDeviceList[i].setRecordingPath(m_garraRexDeviceSettingList[i].RecordingPath); 

                                if (m_garraRexDeviceSettingList[i].EnableRecording)
                                {
                                    m_garraRexDeviceList[i].RestartRecording();
                                }
                            }
                        }
                    }
                    else if (formCamSetting.IsRecordingEnabledChange() && idx < m_garraRexDeviceList.Count)
                    {
                        m_garraRexDeviceList[idx].EnableRecording(m_garraRexDeviceSettingList[idx].EnableRecording);                        
                    }
                    if (idx < m_garraRexDeviceList.Count)
                    {
                        m_garraRexDeviceList[idx].setDaysToKeepRecord(m_garraRexDeviceSettingList[idx].DaysToKeepRecord);
                    }
                    GarraRexDeviceSetting.SaveSetting(ApplicationDataPath, m_garraRexDeviceSettingList);
                }
            }
        }

        /// <summary>
        /// Opens the clicked row in the event viewer and brings it to the front. Only the first
        /// selected item is used, and MultiSelect is off in the designer.
        /// </summary>
        private void listViewEventInfo_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            AsyncLogWriter.logMessage(this, "Double click on event info");
            if (listViewEventInfo.SelectedItems.Count > 0)
            {
                EventTableRow row = (EventTableRow)listViewEventInfo.SelectedItems[0].Tag;                
                if (row != null)
                {
                    m_formEventViewer.SetEventTableRow(row, true);
                    m_formEventViewer.Visible = true;
                    m_formEventViewer.BringToFront();
                    m_formEventViewer.TopMost = true;
                }
            }
        }

        /// <summary>
        /// First-run setup, reached when the database file is missing. Without administrator rights
        /// it restarts elevated and does nothing else. With them, it registers a demo license and
        /// copies the bundled database from the startup folder into the data folder. The copy is
        /// skipped if a database file already exists.
        /// </summary>
        private void RunAsDemo()
        {
            AsyncLogWriter.logMessage(this, "RunAsDemo");
            if (!EnvironmentManager.GetIsAdmin())
            {
                if (MessageBox.Show(LangTranslator.Translate("You have to run as Windows administrator for the first time, Software will restart now."), "GarraRex MS1400T MViewer",
                        MessageBoxButtons.OK, MessageBoxIcon.Information) == DialogResult.OK)
                {
                    AsyncLogWriter.logMessage(this, "Restart to admin");
                    m_isNeedToRestart = true;
                    m_isNeedToClose = true;
                    CloseHandle();
                    EnvironmentManager.RestartElevated();
                }
                return;
            }

            LicenseManager licenseManager = new LicenseManager(Application.StartupPath);
            licenseManager.SetShowDebug(true);
            licenseManager.SetLicenseType(LicenseManager.LicenseType.Viewer);
            int result = 0;
            string message = "";
            licenseManager.RunAsDemoVersion(ref result, ref message);
            AsyncLogWriter.logMessage(this, "Register as demo");
            if (!File.Exists(ApplicationDataPath + "database.sdf"))
            {
                File.Copy(Application.StartupPath + Path.DirectorySeparatorChar + "database.sdf", ApplicationDataPath + "database.sdf");
                AsyncLogWriter.logMessage(this, "Copy database");
            }
        }


        /// <summary>
        /// Reads the license state fresh and sets the two flags and the license buttons. Registered
        /// clears the trial flag and hides the register button. Unregistered counts as trial only
        /// when the remaining days are above 0. Example: 0 days left means neither flag is set,
        /// which the daily check treats as expired.
        /// </summary>
        private void LoadLicenseSettings()
        {
            AsyncLogWriter.logMessage(this, "LoadLicenseSettings");
            LicenseManager licenseManager = new LicenseManager(Application.StartupPath);
            licenseManager.SetShowDebug(true);
            licenseManager.SetLicenseType(LicenseManager.LicenseType.Viewer);
            m_isViewerRegistered = licenseManager.IsRegistered();
            
            if (!m_isViewerRegistered)
            {
                int remainDayOfTrial = licenseManager.GetExpiryDateRemaining();
                AsyncLogWriter.logMessage(this, "licenseManager.GetExpiryDateRemaining()=" + remainDayOfTrial);
                if (remainDayOfTrial > 0)
                {
                    btnLicense.Text = "Register license...";
                    m_isViewerInTrial = true;
                    m_isViewerRegistered = false;                 
                }
                else
                {
                    btnLicense.Text = "Register license...";  
                    m_isViewerInTrial = false;
                    m_isViewerRegistered = false;
                }

                btnLicenseManagement.Text = "Purchase license...";
                btnLicenseManagement.Enabled = true;
            }
            else
            {
               
                AsyncLogWriter.logMessage(this, "license is registered");
                btnLicense.Visible = false;
                btnLicense.Text = "Unregister license";
                btnLicenseManagement.Text = "Purchased license";
                btnLicenseManagement.Enabled = false;

                m_isViewerInTrial = false;
                m_isViewerRegistered = true;
            }
        }

        /// <summary>
        /// Needs administrator rights, and offers an elevated restart otherwise. When registered,
        /// this button unregisters and restarts. When not registered, it runs the registration
        /// dialogs as a small state machine. Selection leads to UserLogin when online or
        /// LicenseRegistration when offline. Login leads to Reregistration when an unregister code
        /// is needed, otherwise to LicenseRegistration. Cancel at any step goes to Exit.
        /// </summary>
        private void btnLicense_Click(object sender, EventArgs e)
        {
            if (!EnvironmentManager.GetIsAdmin())
            {
                if (MessageBox.Show(LangTranslator.Translate("You have to run as Windows administrator to do this operation now? (Restart software is required)"), LangTranslator.Translate("Error"),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    CloseHandle();
                    EnvironmentManager.RestartElevated();
                    EnvironmentManager.Restart();
                }
                return;
            }

            if (m_isViewerRegistered)
            {
                if (MessageBox.Show(LangTranslator.Translate("Are you sure to unregister software?"), LangTranslator.Translate("Unregistration"),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {                    
                    LicenseManager licenseManager = new LicenseManager(Application.StartupPath);
                    licenseManager.SetShowDebug(true);
                    licenseManager.SetLicenseType(LicenseManager.LicenseType.Viewer);
                    // The registration state is checked again with a new LicenseManager before
                    // unregistering, instead of relying on the cached flag.
                    if (licenseManager.IsRegistered())
                    {
                        licenseManager.UnregisterALicense(true);
                        System.Threading.Thread.Sleep(1010);
                        LoadLicenseSettings();
                        m_isNeedToRestart = true;
                        m_isNeedToClose = true;
                        CloseHandle();
                        EnvironmentManager.Restart();
                    }
                }
                return;
            }

            OnlineSoftRegCtrl onlineSoftRegCtrl = new OnlineSoftRegCtrl();            
            bool isOnlineReg = true;
            bool isUnregCodeNeedToInput = false;
            LicenseManager.LicenseType licenseType = LicenseManager.LicenseType.Viewer;
            if (m_regState == RegState.None)
            {
                m_regState = RegState.Selection;
            }

            using (RegistrationSelectionForm form = new RegistrationSelectionForm(onlineSoftRegCtrl, licenseType, isOnlineReg))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    isOnlineReg = form.IsOnlineReg;
                    isUnregCodeNeedToInput = form.IsNeedUnregCode;
                    if (isOnlineReg)
                    {
                        m_regState = RegState.UserLogin;
                    }
                    else
                    {
                        m_regState = RegState.LicenseRegistration;
                    }

                }
                else if (form.DialogResult == DialogResult.Cancel)
                {
                    m_regState = RegState.Exit;
                }
            }

            // The steps run in a fixed order within one click, so a "No" that returns to Selection
            // matches no later block, and the click ends without reopening the selection dialog.
            if (m_regState == RegState.UserLogin)
            {
                using (CustomerLoginForm form = new CustomerLoginForm(onlineSoftRegCtrl, licenseType))
                {
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        if (isUnregCodeNeedToInput)
                        {
                            m_regState = RegState.Reregistration;
                        }
                        else
                        {
                            m_regState = RegState.LicenseRegistration;
                        }

                    }
                    else if (form.DialogResult == DialogResult.Cancel)
                    {
                        m_regState = RegState.Exit;
                    }
                    else if (form.DialogResult == DialogResult.No)
                    {
                        m_regState = RegState.Selection;
                    }
                }
            }

            if (m_regState == RegState.LicenseRegistration)
            {
                using (LicenseForm form = new LicenseForm(licenseType, onlineSoftRegCtrl, isOnlineReg))
                {
                    // Online mode gets a fixed 530x300 dialog size.
                    if (isOnlineReg) //online mode
                    {
                        Size size = new Size(530, 300);
                        form.Size = size;
                    }

                    // A successful registration reloads the flags and then restarts the process,
                    // so devices and limits are rebuilt under the new license.
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        LoadLicenseSettings();
                        m_regState = RegState.Exit;
                        System.Threading.Thread.Sleep(1010);
                        m_isNeedToRestart = true;
                        m_isNeedToClose = true;
                        CloseHandle();
                        EnvironmentManager.Restart();
                    }
                    else if (form.DialogResult == DialogResult.Cancel)
                    {
                        m_regState = RegState.Exit;
                    }
                }
            }
            // Same flow as LicenseRegistration, except SetupReregistrationForm is called before
            // the dialog is shown.
            if (m_regState == RegState.Reregistration)
            {
                using (LicenseForm form = new LicenseForm(licenseType, onlineSoftRegCtrl, isOnlineReg))
                {
                    form.SetupReregistrationForm();
                    if (isOnlineReg) //online mode
                    {
                        Size size = new Size(530, 300);
                        form.Size = size;
                    }

                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        LoadLicenseSettings();
                        m_regState = RegState.Exit;
                        System.Threading.Thread.Sleep(1010);
                        m_isNeedToRestart = true;
                        m_isNeedToClose = true;
                        CloseHandle();
                        EnvironmentManager.Restart();
                    }
                    else if (form.DialogResult == DialogResult.Cancel)
                    {
                        m_regState = RegState.Exit;
                    }
                }
            }
        }

        /// <summary>
        /// A middle-button double-click on the logo shows the log window and the license button,
        /// which LoadLicenseSettings hides when registered.
        /// </summary>
        private void pictureBoxLogo_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                m_asyncLogWriterForm.Visible = true;
                btnLicense.Visible = true;
            }
        }

        /// <summary>
        /// Moves the clicked panel to the next visible column to its right, wrapping from the last
        /// column to the first, and swaps it with the panel already there. Example: the panel at
        /// column 0 with visible columns 0 and 2 skips column 1 (width 0) and swaps with column 2.
        /// If no other column is visible, the walk returns to the panel's own column and nothing
        /// changes.
        /// </summary>
        void FormMain_OnSwitchDisplayClickedEvent(object sender, int selectedSettingIdx)
        {
            int oldIdx = m_garraRexDeviceSettingIdxAndDisplayIdxDict[selectedSettingIdx];
            int idxToExchange = oldIdx;
            int idx = oldIdx;
            for (int i = 0; i < MAX_NUM_OF_DEVICE; ++i)
            {
                int tempIdx = (idx + 1) % MAX_NUM_OF_DEVICE;
                if (tableLayoutPanelVideo.ColumnStyles[tempIdx].Width > 0)
                {
                    idxToExchange = tempIdx;
                    break;
                } 
                idx = tempIdx;
            }


            // Searches the setting indexes 0..Count-1 for the one holding the target column, and
            // exchanges the two column numbers.
            for (int i = 0; i < m_garraRexDeviceSettingIdxAndDisplayIdxDict.Count; ++i)
            {
                if (m_garraRexDeviceSettingIdxAndDisplayIdxDict.ContainsKey(i))
                {
                    int curIdx = m_garraRexDeviceSettingIdxAndDisplayIdxDict[i];
                    if (curIdx == idxToExchange)
                    {
                        m_garraRexDeviceSettingIdxAndDisplayIdxDict[selectedSettingIdx] = curIdx;
                        m_garraRexDeviceSettingIdxAndDisplayIdxDict[i] = oldIdx;
                        break;
                    }
                }
            }
            
            UpdateVideoPanelPositionBaseOnDeviceSetting();
        }

        /// <summary>
        /// Rebuilds the video grid from the mapping. Each panel goes into the column mapped to its
        /// index, or into its own index when it has no entry. Layout is suspended so the panels are
        /// placed in a single pass.
        /// </summary>
        private void UpdateVideoPanelPositionBaseOnDeviceSetting()
        {
            tableLayoutPanelVideo.SuspendLayout();
            tableLayoutPanelVideo.Controls.Clear();
            for (int i = 0; i < mVideoPanel.Length; ++i)
            {
                if (m_garraRexDeviceSettingIdxAndDisplayIdxDict.ContainsKey(i))
                {
                    tableLayoutPanelVideo.Controls.Add(mVideoPanel[i], m_garraRexDeviceSettingIdxAndDisplayIdxDict[i], 0);
                }
                else
                {
                    tableLayoutPanelVideo.Controls.Add(mVideoPanel[i], i, 0);
                }
            }
            tableLayoutPanelVideo.ResumeLayout();
        }

        /// <summary>
        /// Uses the form's shared LicenseManager. It refuses when already registered, and asks for
        /// an elevated restart when not running as administrator. After the management dialog
        /// returns OK, it restarts only if the license is now registered.
        /// </summary>
        private void btnLicenseManagement_Click(object sender, EventArgs e)
        {
            m_licenseManager.SetLicenseType(LicenseManager.LicenseType.Viewer);
            if (m_licenseManager.IsRegistered())
            {
                MessageBox.Show("Already registered");
                return;
            }

            if (!EnvironmentManager.GetIsAdmin())
            {
                if (MessageBox.Show(LangTranslator.Translate("You have to run as Windows administrator to do this operation now? (Restart software is required)"), LangTranslator.Translate("Error"),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    CloseHandle();
                    EnvironmentManager.RestartElevated();
                    EnvironmentManager.Restart();
                }
                return;
            }
            using (FormLicenseManagement form = new FormLicenseManagement())
            {               
                if (form.ShowDialog() == DialogResult.OK)
                {
                    if (m_licenseManager.IsRegistered())
                    {
                        System.Threading.Thread.Sleep(1010);
                        m_isNeedToRestart = true;
                        m_isNeedToClose = true;
                        CloseHandle();
                        EnvironmentManager.Restart();
                    }
                }
            }
        }
    }
}
