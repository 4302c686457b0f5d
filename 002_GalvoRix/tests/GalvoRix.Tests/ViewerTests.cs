using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using GalvoRix.Database;
using MelveTix;
using Xunit;

namespace GalvoRix.Tests
{
    // The viewer's windows as FormMain wires them: the event viewer, the camera setting dialog,
    // the display switch with its saved order, and the log window.
    public class ViewerTests : IDisposable
    {
        private readonly string m_folder;

        public ViewerTests()
        {
            TestSupport.InitLog();
            m_folder = TestSupport.NewFolder();
        }

        public void Dispose()
        {
            TestSupport.DeleteFolder(m_folder);
        }

        internal static EventTableRow NewRow(int i)
        {
            EventTableRow row = new EventTableRow();
            row.m_camIdx = i % 3;
            row.m_eventType = EventInfo.EventType.Overheat;
            row.m_useTempCUnit = true;
            row.m_detectedTemp = 38.5f;
            row.m_triggerRangeMin = 38f;
            row.m_triggerRangeHigh = 42f;
            row.m_ems = 0.95f;
            row.m_eventDateTime = new DateTime(2024, 5, 6, 7, 8, 9, 123).AddSeconds(i);
            return row;
        }

        private static GarraRexDevice.ImageInfo NewImage(Color color)
        {
            Bitmap bitmap = new Bitmap(16, 12);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(color);
            }
            GarraRexDevice.ImageInfo info = new GarraRexDevice.ImageInfo();
            info.m_img = bitmap;
            info.m_imageDateTime = DateTime.Now;
            return info;
        }

        [Fact]
        public void EventViewerShowsTheEventItsImagesAndPagesTheHistoryNewestOnTop()
        {
            DatabaseManager databaseManager = TestSupport.OpenDatabase(m_folder);
            PrePostEventManager prePostEventManager = new PrePostEventManager(m_folder);
            FormEventViewer viewer = new FormEventViewer(prePostEventManager, databaseManager);
            try
            {
                for (int i = 0; i < 150; i++)
                {
                    EventTableRow added = NewRow(i);
                    added.m_detectedTemp = 30 + i / 10f;
                    databaseManager.AddEventTableRow(added);
                }
                // as FormMain's list: the newest events, newest first; the one double-clicked
                EventTableRow row = databaseManager.GetEventTableRow(0, FormEventViewer.MAX_HISTORY_PER_PAGE, true)[0];
                prePostEventManager.AddEventImageCaptureInfo(row.m_camIdx, row);
                prePostEventManager.SaveImageInfo(row.m_camIdx, row, NewImage(Color.Red), PrePostEventManager.SaveImageInfoType.Pre);
                prePostEventManager.SaveImageInfo(row.m_camIdx, row, NewImage(Color.Lime), PrePostEventManager.SaveImageInfoType.Trigger);
                prePostEventManager.SaveImageInfo(row.m_camIdx, row, NewImage(Color.Blue), PrePostEventManager.SaveImageInfoType.Post);

                viewer.SetEventTableRow(row, true);
                viewer.Visible = true;

                Assert.Equal("2024/05/06 07:10:38", TestSupport.Find<Label>(viewer, "lblEventDateTime").Text);
                Assert.Equal("44.9°C", TestSupport.Find<Label>(viewer, "lblCurrentTemp").Text);
                Assert.Equal("38°C - 42°C", TestSupport.Find<Label>(viewer, "lblMaxTemp").Text);

                List<string> types = new List<string>();
                List<Image> thumbnails = new List<Image>();
                foreach (Control thumbnail in TestSupport.Find<FlowLayoutPanel>(viewer, "flowLayoutPanelThumbnail").Controls)
                {
                    types.Add(TestSupport.Find<Label>(thumbnail, "lblType").Text);
                    thumbnails.Add(TestSupport.Find<PictureBox>(thumbnail, "pictureBoxThumbnail").BackgroundImage);
                }
                Assert.Equal(new[] { "Pre", "Trigger", "Post" }, types);

                // the big picture loops through the event's images
                PictureBox loop = TestSupport.Find<PictureBox>(viewer, "pictureBoxLoop");
                HashSet<Image> shown = new HashSet<Image>();
                Assert.True(TestSupport.PumpUntil(() => { if (loop.BackgroundImage != null) shown.Add(loop.BackgroundImage); return shown.Count == 3; }, 5000));
                Assert.Subset(new HashSet<Image>(thumbnails), shown);

                // a clicked thumbnail is shown big and the loop stops
                PictureBox clicked = TestSupport.Find<PictureBox>(TestSupport.Find<FlowLayoutPanel>(viewer, "flowLayoutPanelThumbnail").Controls[1], "pictureBoxThumbnail");
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(clicked, new object[] { EventArgs.Empty });
                TestSupport.PumpUntil(() => false, 1300);
                Assert.Same(thumbnails[1], loop.BackgroundImage);

                // the history, 100 a page, newest on top
                ListView list = TestSupport.Find<ListView>(viewer, "listViewEventInfo");
                Label range = TestSupport.Find<Label>(viewer, "lblHistoryRange");
                Button next = TestSupport.Find<Button>(viewer, "btnNextHistory");
                Button previous = TestSupport.Find<Button>(viewer, "btnPreviousHistory");
                previous.PerformClick();
                Assert.Equal(100, list.Items.Count);
                Assert.Equal(row.m_id, ((EventTableRow)list.Items[0].Tag).m_id);
                Assert.Equal(row.m_id - 99, ((EventTableRow)list.Items[99].Tag).m_id);
                Assert.Equal("1 - 100", range.Text);
                next.PerformClick();
                next.PerformClick(); // past the end: stays on the last page
                Assert.Equal(50, list.Items.Count);
                Assert.Equal(row.m_id - 100, ((EventTableRow)list.Items[0].Tag).m_id);
                Assert.Equal("101 - 200", range.Text);
                previous.PerformClick();
                Assert.Equal(row.m_id, ((EventTableRow)list.Items[0].Tag).m_id);
            }
            finally
            {
                viewer.Close(); // only hides it and stops the loop
                viewer.Dispose();
                databaseManager.Close();
            }
        }

        [Fact]
        public void CamSettingOkAppliesTheSettingRefusesAnEmptyRangeAndIsKeptForTheNextStart()
        {
            GarraRexDeviceSetting setting = new GarraRexDeviceSetting();
            setting.Idx = 1;
            setting.RecordingPath = m_folder;
            string refusal = null;
            bool isOpenAfterRefusal = false;
            DialogResult result;
            using (FormCamSetting formCamSetting = new FormCamSetting())
            {
                formCamSetting.SetIsAllowRecording(true);
                formCamSetting.SetSettings(setting);
                formCamSetting.Shown += (sender, e) =>
                {
                    try
                    {
                        TestSupport.Find<CheckBox>(formCamSetting, "checkBoxEnableAlarmSound").Checked = false;
                        TestSupport.Find<NumericUpDown>(formCamSetting, "numericUpDownFStart").Value = 39.5m;
                        TestSupport.Find<NumericUpDown>(formCamSetting, "numericUpDownFEnd").Value = 39.5m;
                        using (DialogCloser closer = new DialogCloser())
                        {
                            TestSupport.Find<Button>(formCamSetting, "btnOK").PerformClick();
                            refusal = string.Join("|", closer.Texts);
                        }
                        isOpenAfterRefusal = formCamSetting.Visible && formCamSetting.DialogResult == DialogResult.None;

                        TestSupport.Find<CheckBox>(formCamSetting, "checkBoxUseDeviceMax").Checked = true;
                        TestSupport.Find<NumericUpDown>(formCamSetting, "numericUpDownFEnd").Value = 41m;
                        TestSupport.Find<CheckBox>(formCamSetting, "checkBoxEnableRecording").Checked = false;
                        TestSupport.Find<Button>(formCamSetting, "btnOK").PerformClick();
                    }
                    finally
                    {
                        if (formCamSetting.DialogResult == DialogResult.None)
                        {
                            formCamSetting.Close();
                        }
                    }
                };
                result = formCamSetting.ShowDialog();

                Assert.Contains("fever range must end above its start", refusal);
                Assert.True(isOpenAfterRefusal);
                Assert.Equal(DialogResult.OK, result);
                Assert.True(formCamSetting.IsRecordingEnabledChange());
                Assert.False(formCamSetting.IsRecordingPathChange());
            }
            Assert.False(setting.EnableAlertSound);
            Assert.True(setting.UseDeviceMaxValue);
            Assert.Equal(39.5f, setting.FeverRangeMin);
            Assert.Equal(41f, setting.FeverRangeHigh);
            Assert.False(setting.EnableRecording);

            // FormMain saves the three cameras' settings after OK and loads them at the next start
            GarraRexDeviceSetting first = new GarraRexDeviceSetting();
            first.Idx = 0;
            GarraRexDeviceSetting.SaveSetting(m_folder, new List<GarraRexDeviceSetting> { first, setting, new GarraRexDeviceSetting() });
            GarraRexDeviceSetting loaded = GarraRexDeviceSetting.LoadSetting(m_folder)[1];
            Assert.Equal(1, loaded.Idx);
            Assert.False(loaded.EnableAlertSound);
            Assert.True(loaded.UseDeviceMaxValue);
            Assert.Equal(39.5f, loaded.FeverRangeMin);
            Assert.Equal(41f, loaded.FeverRangeHigh);
            Assert.False(loaded.EnableRecording);
            Assert.Equal(m_folder, loaded.RecordingPath);
        }

        [Fact]
        public void SwitchButtonRaisesItsPanelIdxAndTheDisplayOrderIsKeptForTheNextStart()
        {
            List<GarraRexDeviceSetting> settings = new List<GarraRexDeviceSetting>();
            EventManager eventManager = new EventManager(settings);
            List<int> clicked = new List<int>();
            using (Form form = new Form())
            {
                VideoPanel[] panels = new VideoPanel[3];
                for (int i = 0; i < panels.Length; i++)
                {
                    settings.Add(new GarraRexDeviceSetting());
                    panels[i] = new VideoPanel();
                    panels[i].Init(i, eventManager, settings[i]);
                    panels[i].OnSwitchDisplayClickedEvent += (sender, idx) => clicked.Add(idx);
                    eventManager.AddNewEventInfo();
                    form.Controls.Add(panels[i]);
                }
                form.Show();
                TestSupport.Find<Button>(panels[2], "btnSwitchDisplay").PerformClick();
                TestSupport.Find<Button>(panels[0], "btnSwitchDisplay").PerformClick();
                Assert.Equal(new[] { 2, 0 }, clicked);

                // with one camera FormMain hides the button: no switch
                panels[1].UpdateSwitchDisplayBtnUI(false);
                TestSupport.Find<Button>(panels[1], "btnSwitchDisplay").PerformClick();
                Assert.Equal(new[] { 2, 0 }, clicked);
            }

            // nothing saved: each setting on its own display; a saved order comes back
            Assert.Equal(new Dictionary<int, int> { { 0, 0 }, { 1, 1 }, { 2, 2 } }, DisplayAndGarraRexDeviceSettingMapping.LoadSetting(m_folder, 3));
            Dictionary<int, int> swapped = new Dictionary<int, int> { { 0, 2 }, { 1, 1 }, { 2, 0 } };
            DisplayAndGarraRexDeviceSettingMapping.SaveSetting(m_folder, swapped);
            Assert.Equal(swapped, DisplayAndGarraRexDeviceSettingMapping.LoadSetting(m_folder, 3));
        }

        [Fact]
        public void LogWindowShowsEachLineClosingOnlyHidesItAndStopEndsIt()
        {
            AsyncLogWriterForm form = new AsyncLogWriterForm();
            try
            {
                form.SetLogPath(m_folder);
                form.StartLogWriter();
                TextBox text = TestSupport.Find<TextBox>(form, "textBoxLog");
                AsyncLogWriter.logMessage(this, "first line for the log window");
                AsyncLogWriter.logError(this, "second line for the log window");
                Assert.True(TestSupport.PumpUntil(() => text.Text.Contains("] first line for the log window") && text.Text.Contains("] second line for the log window"), 5000));

                form.Visible = true;
                form.Close();
                Assert.False(form.Visible);
                Assert.False(form.IsDisposed);
            }
            finally
            {
                form.StopLogWriter();
            }
            try
            {
                AsyncLogWriter.logMessage(this, "line after the stop");
                TestSupport.PumpUntil(() => false, 500);
                Assert.DoesNotContain("line after the stop", TestSupport.Find<TextBox>(form, "textBoxLog").Text);
                Assert.Contains("] first line for the log window", File.ReadAllText(m_folder + "logMessage.txt"));
            }
            finally
            {
                form.Dispose();
            }
        }
    }
}
