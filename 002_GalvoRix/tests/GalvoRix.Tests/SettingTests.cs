/*
 * Tests DeviceSettingUI's conversion between the °F it shows and the °C that GarraRexDeviceSetting
 * keeps, the cases in which UpdateSetting refuses, and what the saved mappings and settings load
 * from a folder whose files are incomplete or damaged. Each test gets its own temporary folder,
 * which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace GalvoRix.Tests
{
    // The rules the viewer's windows rest on: the setting's units and refusals, and what the saved
    // settings give back when the files are incomplete or damaged.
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
                // 37.5 °C shows as 37.5 × 1.8 + 32 = 99.5 °F and 40 °C as 104 °F.
                Assert.Equal(99.5, (double)start.Value, 3);
                Assert.Equal(104.0, (double)end.Value, 3);
                Assert.Equal("°F", TestSupport.Find<Label>(ui, "lblStartTempUnit").Text);
                Assert.Equal("°F", TestSupport.Find<Label>(ui, "lblEndTempUnit").Text);

                end.Value = 107.6m;
                // 107.6 °F is stored back as (107.6 − 32) / 1.8 = 42 °C, while the unchanged start
                // stays 37.5 °C.
                Assert.True(ui.UpdateSetting());
                Assert.Equal(37.5, setting.FeverRangeMin, 3);
                Assert.Equal(42.0, setting.FeverRangeHigh, 3);

                // an end not above the start is refused, unless the device's max is used:
                // then the start is moved below the end
                end.Value = start.Value;
                Assert.False(ui.UpdateSetting());
                useDeviceMax.Checked = true;
                // With the end at 95 °F (35 °C) the start becomes 90 °F, stored as (90 − 32) / 1.8
                // ≈ 32.222 °C.
                end.Value = 95m;
                Assert.True(ui.UpdateSetting());
                Assert.Equal(90m, start.Value);
                Assert.Equal(32.222, setting.FeverRangeMin, 3);
                Assert.Equal(35.0, setting.FeverRangeHigh, 3);

                // no recording path: refused
                setting.RecordingPath = "";
                // The setting with the empty path is loaded into the UI again before the update is
                // tried.
                ui.SetGarraRexDeviceSetting(setting);
                Assert.False(ui.UpdateSetting());
            }
        }

        [Fact]
        public void SavedMappingsAndSettingsGiveTheDefaultWhenIncompleteOrDamaged()
        {
            // The default when a saved mapping can't be used: display i goes to setting i.
            Dictionary<int, int> identity = new Dictionary<int, int> { { 0, 0 }, { 1, 1 }, { 2, 2 } };
            // an order that leaves a display out: each setting on its own display
            DisplayAndGarraRexDeviceSettingMapping.SaveSetting(m_folder, new Dictionary<int, int> { { 0, 1 }, { 1, 0 } });
            Assert.Equal(identity, DisplayAndGarraRexDeviceSettingMapping.LoadSetting(m_folder, 3));

            // The folder already ends with a separator, so plain concatenation joins the names.
            // Unreadable files give an empty USB mapping, the identity display mapping and no
            // device setting.
            File.WriteAllText(m_folder + USBAndGarraRexDeviceSettingMapping.SAVE_FILE_NAME, "<damaged");
            File.WriteAllText(m_folder + DisplayAndGarraRexDeviceSettingMapping.SAVE_FILE_NAME, "<damaged");
            File.WriteAllText(m_folder + GarraRexDeviceSetting.SAVE_FILE_NAME, "<damaged");
            Assert.Empty(USBAndGarraRexDeviceSettingMapping.LoadSetting(m_folder));
            Assert.Equal(identity, DisplayAndGarraRexDeviceSettingMapping.LoadSetting(m_folder, 3));
            Assert.Null(GarraRexDeviceSetting.LoadSetting(m_folder));
        }
    }
}
