/*
 * Drives the viewer's main window end to end through the MainWindow helper. Each test builds the
 * window with the camera readings it needs, given as "current max emissivity" strings, then starts
 * it. It pumps the message loop with TestSupport.PumpUntil until a label, list, image file or log
 * line reaches the expected state. The tests share state with the program through the data folder
 * at MainWindow.DATA_PATH (event database, event images, saved settings) and through the program
 * log that MainWindow.Log() returns. Settings and tile order are checked to survive Restart, so
 * anything the program saves there is part of what these tests depend on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GalvoRix.Database;
using Xunit;
using ImageType = GalvoRix.PrePostEventManager.SaveImageInfoType;

namespace GalvoRix.Tests
{
    // The viewer's jobs through FormMain as Program.Main starts it (a trial copy: one camera, no recording).
    public class ViewerTests
    {
        /// <summary>
        /// Time format of the per-event image folder name, down to milliseconds; the fever test
        /// rebuilds the folder path from the event row's time with it.
        /// </summary>
        private const string EVENT_FOLDER_FORMAT = "yyyy_MM_dd_HH_mm_ss_fff";

        public ViewerTests()
        {
            // xUnit creates a new instance for each test, so the log is set up again before every
            // test.
            TestSupport.InitLog();
        }

        /// <summary>
        /// Builds a history row whose values follow from i. For example, i = 149 gives camera 149 %
        /// 3 = 2, temperature 30 + 14.9 = 44.9, and a time of the base time plus 149 seconds. The
        /// trigger range is always 38 to 42.
        /// </summary>
        internal static EventTableRow NewRow(int i)
        {
            EventTableRow row = new EventTableRow();
            row.m_camIdx = i % 3;
            row.m_eventType = EventInfo.EventType.Overheat;
            row.m_useTempCUnit = true;
            row.m_detectedTemp = 30 + i / 10f;
            row.m_triggerRangeMin = 38f;
            row.m_triggerRangeHigh = 42f;
            row.m_eventDateTime = new DateTime(2024, 5, 6, 7, 8, 9, 123).AddSeconds(i);
            return row;
        }

        /// <summary>
        /// Every pixel of the 16x12 bitmap has the one colour, so any single pixel tells which
        /// image is being shown.
        /// </summary>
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

        /// <summary>
        /// The first tile's status label reads "Live" once its camera is streaming.
        /// </summary>
        private static bool IsLive(MainWindow viewer)
        {
            return viewer.Label("videoPanel1", "lblStatus").Text == "Live";
        }

        [Fact]
        public void WithNoCameraTheViewerSaysSoInAMessageThatHidesItself()
        {
            // No readings are given, so no camera is found.
            using (MainWindow viewer = new MainWindow())
            {
                // The clock starts before Start, so the measured time includes startup as well as
                // the message's own display time.
                Stopwatch clock = Stopwatch.StartNew();
                viewer.Start();
                AutoHideMessageBox box = null;
                Assert.True(TestSupport.PumpUntil(() => (box = viewer.OpenForm<AutoHideMessageBox>()) != null, 5000));
                Assert.Equal("No GarraRex MS1400T is detected.", TestSupport.Find<Label>(box, "lblMessage").Text);
                // The message must go away by itself; the range check below proves it stays for
                // about ten seconds and does not close at once.
                Assert.True(TestSupport.PumpUntil(() => box.IsDisposed || !box.Visible, 14000));
                Assert.InRange(clock.Elapsed.TotalSeconds, 9.5, 14);
            }
        }

        [Fact]
        public void LiveViewShowsTheReadingsOfTheOneCameraATrialCopyUses()
        {
            // Readings are given for three cameras, but the trial copy uses only the first one, so
            // the other two tiles must stay waiting.
            using (MainWindow viewer = new MainWindow(TestSupport.NORMAL_READING, "30.0 31.0 0.95", "30.0 31.0 0.95"))
            {
                viewer.Start();
                // The normal reading appears as 36.5, max 37.0 and emissivity 0.98 in the labels
                // checked here.
                Assert.True(TestSupport.PumpUntil(() => viewer.Label("videoPanel1", "lblCurrentTemp").Text == "Temp: 36.5°C", 5000));
                // A condition that is never true just pumps messages for the given time, which
                // lets later frames arrive before the checks.
                TestSupport.PumpUntil(() => false, 500);
                Assert.True(IsLive(viewer));
                Assert.Equal("Max: 37.0°C", viewer.Label("videoPanel1", "lblMaxTemp").Text);
                Assert.Equal("Ems: 0.98", viewer.Label("videoPanel1", "lblEmissivity").Text);
                Assert.Equal("Fever: 38.0°C - 42.0°C", viewer.Label("videoPanel1", "lblFeverRange").Text);
                foreach (string tile in new[] { "videoPanel2", "videoPanel3" })
                {
                    Assert.Equal("Temp: -", viewer.Label(tile, "lblCurrentTemp").Text);
                    Assert.Equal("Waiting for camera...", viewer.Label(tile, "lblStatus").Text);
                }
                TableLayoutPanel video = viewer.Find<TableLayoutPanel>("tableLayoutPanelVideo");
                // Only the first column has width, so the single live tile fills the whole row.
                Assert.Equal(new[] { 100f, 0f, 0f }, new[] { video.ColumnStyles[0].Width, video.ColumnStyles[1].Width, video.ColumnStyles[2].Width });
            }
        }

        [Fact]
        public void FeverKeepsAnAlarmWithItsImagesAndSoundsUntilNormal()
        {
            using (MainWindow viewer = new MainWindow(TestSupport.NORMAL_READING))
            {
                // This is the first camera's readings file; writing to it changes what the camera
                // sends from its next pass.
                string camera = viewer.Cameras + "cam1.txt";
                viewer.Start();
                Control info = TestSupport.Find<Control>(viewer.Find<VideoPanel>("videoPanel1"), "flowLayoutPanelInfo");
                ListView history = viewer.Find<ListView>("listViewEventInfo");
                Assert.True(TestSupport.PumpUntil(() => IsLive(viewer), 5000));
                TestSupport.PumpUntil(() => false, 3500); // the camera keeps an image a second: the pre-event images
                File.WriteAllText(camera, "37.5 37.5 0.98\n"); // still normal, a brighter picture: the newest images
                // This wait gives the newest pre-event images the brighter 37.5 picture; 37.5 is
                // still below the 38 range start, so no alarm yet.
                TestSupport.PumpUntil(() => false, 2200);
                Assert.Empty(history.Items);

                // 39.0 lies inside the 38 to 42 fever range, which starts the alarm.
                File.WriteAllText(camera, "39.0 39.5 0.98\n");
                Assert.True(TestSupport.PumpUntil(() => history.Items.Count == 1 && MainWindow.Log().Contains("Start alert sound"), 3000));
                Assert.True(TestSupport.PumpUntil(() => info.BackColor == Color.Red, 2000));
                EventTableRow row = (EventTableRow)history.Items[0].Tag;
                // The columns hold the row number, the time to the second, and the temperature
                // without decimals, so 39.0 shows as "39°C".
                Assert.Equal(new[] { "1", row.m_eventDateTime.ToString("yyyy/MM/dd HH:mm:ss"), "39°C" },
                    new[] { history.Items[0].Text, history.Items[0].SubItems[1].Text, history.Items[0].SubItems[2].Text });
                Assert.Equal(38f, row.m_triggerRangeMin);
                Assert.Equal(42f, row.m_triggerRangeHigh);

                // The path is EventImage, then the camera index (0), then a folder named with the
                // event time.
                string eventFolder = MainWindow.DATA_PATH + "EventImage" + Path.DirectorySeparatorChar + "0" + Path.DirectorySeparatorChar
                    + row.m_eventDateTime.ToString(EVENT_FOLDER_FORMAT) + Path.DirectorySeparatorChar;
                // This gives 0 while the event folder does not exist yet, so it can be polled
                // before the images are written.
                Func<string, int> count = kind => Directory.Exists(eventFolder) ? Directory.GetFiles(eventFolder, "*_" + kind + ".jpg").Length : 0;
                Assert.Equal(3, count("pre"));
                // Image files start with their sequence number; "3_" is the last of the three
                // pre-event images.
                using (Bitmap newestPre = new Bitmap(Directory.GetFiles(eventFolder, "3_*_pre.jpg")[0]))
                {
                    Assert.InRange(newestPre.GetPixel(0, 0).R, 185, 255); // 37.5 * 5, not the 36.5 * 5 of the oldest
                }
                Assert.Equal(1, count("trigger"));
                // Post-event images arrive one at a time after the trigger, so the test waits up
                // to 6 s for all three.
                Assert.True(TestSupport.PumpUntil(() => count("post") == 3, 6000));

                File.WriteAllText(camera, TestSupport.NORMAL_READING + "\n");
                Assert.True(TestSupport.PumpUntil(() => MainWindow.Log().Contains("Stop alert sound"), 3000));
                Assert.True(TestSupport.PumpUntil(() => info.BackColor != Color.Red, 2000));
                // After the alarm ends, a further 1.1 s passes without a fourth post image, so
                // only three are kept.
                TestSupport.PumpUntil(() => false, 1100);
                Assert.Equal(3, count("post"));
                // Returning to normal ends the alarm without adding another history row.
                Assert.Single(history.Items);
            }
        }

        [Fact]
        public void DoubleClickingAnAlarmShowsItsImagesInOrderAndPagesTheHistoryNewestOnTop()
        {
            using (MainWindow viewer = new MainWindow())
            {
                DatabaseManager databaseManager = new DatabaseManager();
                Assert.True(databaseManager.Connect(MainWindow.DATA_PATH));
                // 150 rows are enough to give the event viewer one full page of 100 and a second
                // page of 50.
                for (int i = 0; i < 150; i++)
                {
                    databaseManager.AddEventTableRow(NewRow(i));
                }
                // This is the newest row as stored, including the id the database gave it; it is
                // the row built from i = 149.
                EventTableRow newest = databaseManager.GetEventTableRow(0, 1, true)[0];
                databaseManager.Close();
                // the event's images as the camera's pre, trigger and post images are kept
                PrePostEventManager images = new PrePostEventManager(MainWindow.DATA_PATH);
                // The event is registered with the image manager first, then its images are saved
                // under it.
                images.AddEventImageCaptureInfo(newest.m_camIdx, newest);
                Color[] colors = { Color.Red, Color.Orange, Color.Yellow, Color.Lime, Color.Cyan, Color.Blue, Color.Magenta };
                for (int i = 0; i < colors.Length; i++)
                {
                    // Indexes 0 to 2 are saved as pre images, 3 as the trigger image, and 4 to 6
                    // as post images, giving seven images in a known order.
                    images.SaveImageInfo(newest.m_camIdx, newest, NewImage(colors[i]), i < 3 ? ImageType.Pre : i == 3 ? ImageType.Trigger : ImageType.Post);
                }

                viewer.Start();
                ListView history = viewer.Find<ListView>("listViewEventInfo");
                // The main window's history list shows only one page of rows.
                Assert.Equal(FormEventViewer.MAX_HISTORY_PER_PAGE, history.Items.Count);
                Assert.Equal(newest.m_id, ((EventTableRow)history.Items[0].Tag).m_id);
                history.Items[0].Selected = true;
                // Double-clicking the selected row opens the event viewer for that alarm.
                TestSupport.DoubleClick(history, MouseButtons.Left);
                FormEventViewer eventViewer = viewer.OpenForm<FormEventViewer>();
                Assert.True(eventViewer.Visible);

                // These values come from row 149: the base time plus 149 s, 44.9°C, and the
                // trigger range shown without decimals.
                Assert.Equal("2024/05/06 07:10:38", TestSupport.Find<Label>(eventViewer, "lblEventDateTime").Text);
                Assert.Equal("44.9°C", TestSupport.Find<Label>(eventViewer, "lblCurrentTemp").Text);
                Assert.Equal("38°C - 42°C", TestSupport.Find<Label>(eventViewer, "lblMaxTemp").Text);
                List<string> types = new List<string>();
                List<Image> thumbnails = new List<Image>();
                Control.ControlCollection thumbnailControls = TestSupport.Find<FlowLayoutPanel>(eventViewer, "flowLayoutPanelThumbnail").Controls;
                foreach (Control thumbnail in thumbnailControls)
                {
                    types.Add(TestSupport.Find<Label>(thumbnail, "lblType").Text);
                    thumbnails.Add(TestSupport.Find<PictureBox>(thumbnail, "pictureBoxThumbnail").BackgroundImage);
                }
                Assert.Equal(new[] { "Pre", "Pre", "Pre", "Trigger", "Post", "Post", "Post" }, types);
                // Thumbnail 3 is the trigger image, so it carries the fourth colour.
                Assert.Equal(colors[3].ToArgb(), ((Bitmap)thumbnails[3]).GetPixel(0, 0).ToArgb());

                // the big picture loops through the images in their order; a clicked thumbnail stops it
                PictureBox loop = TestSupport.Find<PictureBox>(eventViewer, "pictureBoxLoop");
                List<Image> shown = new List<Image>();
                // Records each new image the big picture shows until two different ones have
                // appeared, within 4 s.
                Assert.True(TestSupport.PumpUntil(() =>
                {
                    if (loop.BackgroundImage != null && (shown.Count == 0 || shown[shown.Count - 1] != loop.BackgroundImage))
                    {
                        shown.Add(loop.BackgroundImage);
                    }
                    return shown.Count == 2;
                }, 4000));
                // The loop begins with the first image, goes in order, and shows the same bitmap
                // objects as the thumbnails.
                Assert.Equal(thumbnails.GetRange(0, 2), shown);
                TestSupport.Click(TestSupport.Find<PictureBox>(thumbnailControls[5], "pictureBoxThumbnail"));
                // The clicked image must still be shown after 1.3 s of pumping, so the loop has
                // not moved past it.
                TestSupport.PumpUntil(() => false, 1300);
                Assert.Same(thumbnails[5], loop.BackgroundImage);

                // another alarm chosen: the thumbnails and images shown before are released
                ListView list = TestSupport.Find<ListView>(eventViewer, "listViewEventInfo");
                Control firstThumbnail = thumbnailControls[0];
                list.Items[1].Selected = true;
                // The list's mouse-click handler is called by name with the second row selected.
                TestSupport.Invoke(eventViewer, "listViewEventInfo_MouseClick");
                Assert.True(firstThumbnail.IsDisposed);
                Assert.Empty(thumbnailControls);
                // A disposed System.Drawing image throws ArgumentException when its properties are
                // read, which proves the thumbnail bitmaps were released.
                Assert.Throws<ArgumentException>(() => thumbnails[0].Width);

                // the history, 100 a page, newest on top
                Label range = TestSupport.Find<Label>(eventViewer, "lblHistoryRange");
                Button next = TestSupport.Find<Button>(eventViewer, "btnNextHistory");
                Assert.Equal(100, list.Items.Count);
                Assert.Equal(newest.m_id, ((EventTableRow)list.Items[0].Tag).m_id);
                // The ids are consecutive, so the 100th row on the first page is newest minus 99.
                Assert.Equal(newest.m_id - 99, ((EventTableRow)list.Items[99].Tag).m_id);
                Assert.Equal("1 - 100", range.Text);
                next.PerformClick();
                next.PerformClick(); // past the end: stays on the last page
                // The second page holds the remaining 50 of the 150 rows.
                Assert.Equal(50, list.Items.Count);
                Assert.Equal(newest.m_id - 100, ((EventTableRow)list.Items[0].Tag).m_id);
                // The label shows the page's bounds, not how many rows it holds.
                Assert.Equal("101 - 200", range.Text);
                TestSupport.Find<Button>(eventViewer, "btnPreviousHistory").PerformClick();
                Assert.Equal(newest.m_id, ((EventTableRow)list.Items[0].Tag).m_id);
                eventViewer.Close(); // only hides it
                Assert.False(eventViewer.Visible);
                Assert.False(eventViewer.IsDisposed);
            }
        }

        [Fact]
        public void SettingDialogAppliesTheFeverRangeAndTheSoundAndIsKeptForTheNextStart()
        {
            // The readings are current 39.5 and max 39.5, which is inside the default 38 to 42
            // range, so the alarm sounds from the start.
            using (MainWindow viewer = new MainWindow("39.5 39.5 0.98"))
            {
                viewer.Start();
                Assert.True(TestSupport.PumpUntil(() => MainWindow.Log().Contains("Start alert sound"), 5000));
                // The handler is set up before the setting button is pressed, so it fills in and
                // confirms the dialog as soon as the dialog opens; disposing the returned object
                // ends the watch.
                using (TestSupport.WhenOpen<FormCamSetting>(dialog =>
                {
                    TestSupport.Find<CheckBox>(dialog, "checkBoxEnableAlarmSound").Checked = false;
                    // With the camera's max reading in use, the range starts at 39.5 instead of
                    // 38.
                    TestSupport.Find<CheckBox>(dialog, "checkBoxUseDeviceMax").Checked = true;
                    TestSupport.Find<NumericUpDown>(dialog, "numericUpDownFEnd").Value = 41m;
                    TestSupport.Find<Button>(dialog, "btnOK").PerformClick();
                }))
                {
                    TestSupport.Find<Button>(viewer.Find<VideoPanel>("videoPanel1"), "btnSetting").PerformClick();
                }
                // still in the range, which now starts at the camera's Max. reading: the sound stops
                Assert.Equal("Fever: 39.5°C - 41.0°C", viewer.Label("videoPanel1", "lblFeverRange").Text);
                // The sound stops because it was switched off, not because the alarm ended.
                Assert.True(TestSupport.PumpUntil(() => MainWindow.Log().Contains("Stop alert sound"), 2000));
                // The first saved entry holds the settings of camera 0.
                GarraRexDeviceSetting saved = GarraRexDeviceSetting.LoadSetting(MainWindow.DATA_PATH)[0];
                Assert.False(saved.EnableAlertSound);
                Assert.True(saved.UseDeviceMaxValue);
                Assert.Equal(41f, saved.FeverRangeHigh);

                viewer.Restart();
                Assert.True(TestSupport.PumpUntil(() => viewer.Label("videoPanel1", "lblFeverRange").Text == "Fever: 39.5°C - 41.0°C", 5000));
                TestSupport.PumpUntil(() => false, 500);
                // The log keeps its lines across the restart. Finding only one "Start alert sound"
                // proves the sound stays off after restart while the reading is still in range.
                Assert.Single(Regex.Matches(MainWindow.Log(), "Start alert sound"));
            }
        }

        [Fact]
        public void SwitchDisplayMovesTheTileAndTheOrderIsKeptForTheNextStart()
        {
            using (MainWindow viewer = new MainWindow(TestSupport.NORMAL_READING))
            {
                viewer.Start();
                // Returns the column of the tile layout that holds the named tile.
                Func<string, int> column = tile => viewer.Find<TableLayoutPanel>("tableLayoutPanelVideo").GetColumn(viewer.Find<VideoPanel>(tile));
                Assert.True(TestSupport.PumpUntil(() => IsLive(viewer), 5000));
                Assert.Equal(new[] { 0, 1, 2 }, new[] { column("videoPanel1"), column("videoPanel2"), column("videoPanel3") });

                // the trial's one camera hides the switch buttons; with a second camera they show
                Button switchDisplay = TestSupport.Find<Button>(viewer.Find<VideoPanel>("videoPanel2"), "btnSwitchDisplay");
                Assert.False(switchDisplay.Visible);
                // The click is sent even though the button is hidden; it swaps tile 2 into column
                // 0 and tile 1 into column 1.
                TestSupport.Click(switchDisplay);
                Assert.Equal(new[] { 1, 0, 2 }, new[] { column("videoPanel1"), column("videoPanel2"), column("videoPanel3") });

                viewer.Restart();
                // The swapped order is loaded again after the restart.
                Assert.Equal(new[] { 1, 0, 2 }, new[] { column("videoPanel1"), column("videoPanel2"), column("videoPanel3") });
            }
        }

        [Fact]
        public void MiddleButtonDoubleClickOnTheLogoShowsTheLogWindowAndClosingOnlyHidesIt()
        {
            using (MainWindow viewer = new MainWindow(TestSupport.NORMAL_READING))
            {
                viewer.Start();
                Assert.True(TestSupport.PumpUntil(() => IsLive(viewer), 5000));
                PictureBox logo = viewer.Find<PictureBox>("pictureBoxLogo");
                // A left double-click must not open the log window.
                TestSupport.DoubleClick(logo, MouseButtons.Left);
                AsyncLogWriterForm log = viewer.OpenForm<AsyncLogWriterForm>();
                Assert.True(log == null || !log.Visible);

                TestSupport.DoubleClick(logo, MouseButtons.Middle);
                log = viewer.OpenForm<AsyncLogWriterForm>();
                Assert.True(log.Visible);
                TextBox text = TestSupport.Find<TextBox>(log, "textBoxLog");
                // The log holds a start line with the program version, written before this window
                // was opened.
                Assert.Contains("] Open Software version=1.0.8\r\n", text.Text);
                Assert.True(TestSupport.PumpUntil(() => text.Text.Contains("] Started device[0]"), 2000));

                // Closing the log window hides it and keeps it for the next time it is opened.
                log.Close();
                Assert.False(log.Visible);
                Assert.False(log.IsDisposed);
            }
        }
    }
}
