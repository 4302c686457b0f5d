using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DirectShowLib;
using GalvoRix.Database;
using Xunit;

namespace GalvoRix.Tests
{
    // The rules the viewer's windows rest on: the history's paging, the setting's units and
    // refusals, and what the saved settings give back when the files are missing or damaged.
    public class SettingTests : IDisposable
    {
        private readonly string m_folder;

        public SettingTests()
        {
            TestSupport.InitLog();
            m_folder = TestSupport.NewFolder();
        }

        public void Dispose()
        {
            TestSupport.DeleteFolder(m_folder);
        }

        private static List<long> Ids(List<EventTableRow> rows)
        {
            return rows.ConvertAll(row => row.m_id);
        }

        [Fact]
        public void HistoryPagesFromTheNewestInBothOrdersToTheMillisecond()
        {
            DatabaseManager databaseManager = TestSupport.OpenDatabase(m_folder);
            try
            {
                for (int i = 0; i < 7; i++)
                {
                    EventTableRow row = ViewerTests.NewRow(i);
                    row.m_eventDateTime = row.m_eventDateTime.AddMilliseconds(i * 111);
                    databaseManager.AddEventTableRow(row);
                }
                List<EventTableRow> newest = databaseManager.GetEventTableRow(0, 3, true);
                long last = newest[0].m_id;
                Assert.Equal(new[] { last, last - 1, last - 2 }, Ids(newest));
                Assert.Equal(new[] { last - 5, last - 4, last - 3 }, Ids(databaseManager.GetEventTableRow(1, 3, false)));
                Assert.Equal(new[] { last - 6 }, Ids(databaseManager.GetEventTableRow(2, 3, true)));
                Assert.Empty(databaseManager.GetEventTableRow(3, 3, true));

                EventTableRow expected = ViewerTests.NewRow(6);
                Assert.Equal(expected.m_eventDateTime.AddMilliseconds(666), newest[0].m_eventDateTime);
                Assert.Equal(expected.m_camIdx, newest[0].m_camIdx);
                Assert.Equal(expected.m_detectedTemp, newest[0].m_detectedTemp);
                Assert.Equal(expected.m_triggerRangeHigh, newest[0].m_triggerRangeHigh);
                Assert.Equal(expected.m_ems, newest[0].m_ems);
                Assert.True(newest[0].m_useTempCUnit);
            }
            finally
            {
                databaseManager.Close();
            }

            // no database.sdf: no connection, and no new empty file
            string empty = TestSupport.NewFolder();
            Assert.False(new DatabaseManager().Connect(empty));
            Assert.False(File.Exists(empty + "database.sdf"));
            Directory.Delete(empty, true);
        }

        [Fact]
        public void DeviceSettingShowsFahrenheitStoresCelsiusAndRefusesABadRangeOrNoPath()
        {
            GarraRexDeviceSetting setting = new GarraRexDeviceSetting();
            setting.UseCUnit = false;
            setting.FeverRangeMin = 37.5f;
            setting.FeverRangeHigh = 40f;
            setting.RecordingPath = m_folder;
            using (DeviceSettingUI ui = new DeviceSettingUI())
            {
                NumericUpDown start = TestSupport.Find<NumericUpDown>(ui, "numericUpDownFStart");
                NumericUpDown end = TestSupport.Find<NumericUpDown>(ui, "numericUpDownFEnd");
                CheckBox useDeviceMax = TestSupport.Find<CheckBox>(ui, "checkBoxUseDeviceMax");
                ui.SetGarraRexDeviceSetting(setting);
                Assert.Equal(99.5, (double)start.Value, 3);
                Assert.Equal(104.0, (double)end.Value, 3);
                Assert.Equal("°F", TestSupport.Find<Label>(ui, "lblStartTempUnit").Text);
                Assert.Equal("°F", TestSupport.Find<Label>(ui, "lblEndTempUnit").Text);

                end.Value = 107.6m;
                Assert.True(ui.UpdateSetting());
                Assert.Equal(37.5, setting.FeverRangeMin, 3);
                Assert.Equal(42.0, setting.FeverRangeHigh, 3);

                // an end not above the start is refused, unless the device's max is used:
                // then the start is moved below the end
                end.Value = start.Value;
                Assert.False(ui.UpdateSetting());
                useDeviceMax.Checked = true;
                end.Value = 95m;
                Assert.True(ui.UpdateSetting());
                Assert.Equal(90m, start.Value);
                Assert.Equal(32.222, setting.FeverRangeMin, 3);
                Assert.Equal(35.0, setting.FeverRangeHigh, 3);

                // no recording path: refused
                setting.RecordingPath = "";
                ui.SetGarraRexDeviceSetting(setting);
                Assert.False(ui.UpdateSetting());
            }
        }

        [Fact]
        public void SavedMappingsAndSettingsGiveTheDefaultWhenMissingOrDamaged()
        {
            string cameras = TestSupport.NewFolder();
            try
            {
                File.WriteAllText(cameras + "a.txt", "36.5 37.0 0.95\n");
                File.WriteAllText(cameras + "b.txt", "36.5 37.0 0.95\n");
                Environment.SetEnvironmentVariable("DIRECTSHOW_STANDIN_CAMERAS", cameras);
                DsDevice[] devices = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);

                // as FormMain's sorted devices: empty slots are not kept
                Assert.Empty(USBAndGarraRexDeviceSettingMapping.LoadSetting(m_folder));
                USBAndGarraRexDeviceSettingMapping.SaveSetting(m_folder, new[] { devices[1], new DsDevice(null), devices[0] });
                Dictionary<string, int> usb = USBAndGarraRexDeviceSettingMapping.LoadSetting(m_folder);
                Assert.Equal(new Dictionary<string, int> { { devices[1].DevicePath, 0 }, { devices[0].DevicePath, 2 } }, usb);
            }
            finally
            {
                Environment.SetEnvironmentVariable("DIRECTSHOW_STANDIN_CAMERAS", null);
                Directory.Delete(cameras, true);
            }

            Dictionary<int, int> identity = new Dictionary<int, int> { { 0, 0 }, { 1, 1 }, { 2, 2 } };
            DisplayAndGarraRexDeviceSettingMapping.SaveSetting(m_folder, new Dictionary<int, int> { { 0, 1 }, { 1, 0 } });
            Assert.Equal(identity, DisplayAndGarraRexDeviceSettingMapping.LoadSetting(m_folder, 3));

            Assert.Null(GarraRexDeviceSetting.LoadSetting(m_folder));

            File.WriteAllText(m_folder + USBAndGarraRexDeviceSettingMapping.SAVE_FILE_NAME, "<damaged");
            File.WriteAllText(m_folder + DisplayAndGarraRexDeviceSettingMapping.SAVE_FILE_NAME, "<damaged");
            File.WriteAllText(m_folder + GarraRexDeviceSetting.SAVE_FILE_NAME, "<damaged");
            Assert.Empty(USBAndGarraRexDeviceSettingMapping.LoadSetting(m_folder));
            Assert.Equal(identity, DisplayAndGarraRexDeviceSettingMapping.LoadSetting(m_folder, 3));
            Assert.Null(GarraRexDeviceSetting.LoadSetting(m_folder));
        }
    }
}
