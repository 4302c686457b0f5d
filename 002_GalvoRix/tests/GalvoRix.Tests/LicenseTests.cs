/*
 * Checks the viewer's trial and offline registration: LicenseManager's trial day count, its serial
 * and code checks, and the refusals that FormMain's license buttons lead to. The trial tests write
 * the trial file themselves, encrypted as RunAsDemoVersion writes it. The form tests open FormMain
 * through MainWindow, answer each dialog from WhenOpen timers, and read the message boxes that
 * DialogCloser closes and keeps.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Xunit;
using LicenseType = GalvoRix.LicenseManager.LicenseType;

namespace GalvoRix.Tests
{
    // The trial, the offline registration through FormMain's "Register license..." and "Purchase license..."
    // buttons, and LicenseManager's checks. This machine has no hardware identity: every registration is refused.
    public class LicenseTests
    {
        private static readonly string TRIAL_FOLDER = EnvironmentManager.GetCommonDocumentsPath() + Path.DirectorySeparatorChar
            + Global.SOFTWARE_DATA_FOLDER_NAME + Path.DirectorySeparatorChar + Global.LICENSE_DATA_PATH;
        private static readonly string TRIAL_FILE = TRIAL_FOLDER + Path.DirectorySeparatorChar + "GalvoRixViewer";
        private const string NO_HARDWARE_IDENTITY = "No hardware identity is found on this computer";
        // only the Viewer type's prefix: it reaches the "no hardware identity" refusal
        private const string VIEWER_SERIAL = "GV00-0000-0000-0001";

        public LicenseTests()
        {
            TestSupport.InitLog();
        }

        // as FormMain makes it in RunAsDemo and LoadLicenseSettings
        private static LicenseManager NewViewerManager()
        {
            LicenseManager licenseManager = new LicenseManager(Application.StartupPath);
            licenseManager.SetLicenseType(LicenseType.Viewer);
            return licenseManager;
        }

        // the trial file as RunAsDemoVersion writes it, for a start the given days from now
        private static void WriteTrialStart(double days)
        {
            Directory.CreateDirectory(TRIAL_FOLDER);
            // The start is written in UTC in an invariant pattern, and a negative number of days
            // puts it in the past: -10 is ten days ago.
            string start = DateTime.UtcNow.AddDays(days).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            File.WriteAllText(TRIAL_FILE, new Encryption().Encrypt(start));
        }

        /// <summary>
        /// Waits up to 3 s for DialogCloser to catch a message box, returns the newest text and
        /// clears the list, so the next call sees only boxes shown after this one.
        /// </summary>
        private static string LastText(DialogCloser closer)
        {
            Assert.True(TestSupport.PumpUntil(() => closer.Texts.Count > 0, 3000));
            string text = closer.Texts[closer.Texts.Count - 1];
            closer.Texts.Clear();
            return text;
        }

        [Fact]
        public void ALaterRunAsDemoKeepsTheTrialThatTheFirstStartBegan()
        {
            // MainWindow's data folder is put aside for the test and restored as it was when the
            // block ends.
            using (new PathBackup(MainWindow.DATA_PATH))
            {
                // ten days on, database.sdf is missing again: FormMain's RunAsDemo runs once more
                WriteTrialStart(-10);
                string started = File.ReadAllText(TRIAL_FILE);
                int result = -1;
                string message = "unset";
                // result and message start at values RunAsDemoVersion must overwrite; 0, an empty
                // message and an unchanged file show that an existing trial is kept, not started
                // again.
                NewViewerManager().RunAsDemoVersion(ref result, ref message);
                Assert.Equal(0, result);
                Assert.Equal("", message);
                Assert.Equal(started, File.ReadAllText(TRIAL_FILE));
            }
        }

        [Fact]
        public void TrialDaysCountFromItsStartAndEndAtItsLengthWhileUnregistered()
        {
            using (new PathBackup(MainWindow.DATA_PATH))
            {
                LicenseManager licenseManager = NewViewerManager();
                // With no trial file no days are left; a start ten days back leaves 20, so the
                // trial lasts 30 days, and a start 30 days back leaves none.
                Assert.Equal(0, licenseManager.GetExpiryDateRemaining());
                WriteTrialStart(-10);
                Assert.Equal(20, licenseManager.GetExpiryDateRemaining());
                WriteTrialStart(-30);
                Assert.Equal(0, licenseManager.GetExpiryDateRemaining());
                // a clock set back before the start, or an unreadable trial, gives no days
                WriteTrialStart(5);
                Assert.Equal(0, licenseManager.GetExpiryDateRemaining());
                File.WriteAllText(TRIAL_FILE, "not a trial");
                Assert.Equal(0, licenseManager.GetExpiryDateRemaining());
                // FormMain's expiry check and its "Register license..." rest on this
                Assert.False(licenseManager.IsRegistered());
            }
        }

        [Fact]
        public void SerialNumbersAreCheckedForLengthAndType()
        {
            LicenseManager licenseManager = NewViewerManager();
            // The type is checked on the serial without dashes: the GV prefix matches Viewer and
            // GS does not.
            Assert.True(licenseManager.IsSerialNumMatchTheLicenseType(LicenseType.Viewer, "GV00000000000001"));
            Assert.False(licenseManager.IsSerialNumMatchTheLicenseType(LicenseType.Viewer, "GS00000000000001"));

            // A 15-character serial fails the length check and a 16-character one with the GS
            // prefix fails the type check; each refusal sets registerStatus from 0 to 1 and gives
            // no code.
            string[] serials = { "GV0000000000001", "GS00000000000001" };
            string[] errors = { "The serial number must have 16 characters", "The serial number doesn't match the license type" };
            for (int i = 0; i < serials.Length; i++)
            {
                string authCode = "";
                int registerStatus = 0;
                string error = "";
                Assert.False(licenseManager.SetSerialNumber(serials[i], ref authCode, ref registerStatus, ref error));
                Assert.Equal(errors[i], error);
                Assert.Equal(1, registerStatus);
                Assert.Equal("", authCode);
            }
        }

        [Fact]
        public void RegisterRefusesABadCodeOrSerial()
        {
            LicenseManager licenseManager = NewViewerManager();
            licenseManager.SetShowDebug(true);
            using (DialogCloser closer = new DialogCloser())
            {
                // The serial is checked before the code: a 15-character serial is refused for its
                // length though the code is valid hex, then a G in the code and a code of 15
                // digits both fail the 16-digit rule.
                Assert.False(licenseManager.Register("GV0000000000001", "0123456789ABCDEF"));
                Assert.Contains("The serial number must have 16 characters", LastText(closer));
                Assert.False(licenseManager.Register("GV00000000000001", "0123456789ABCDEG"));
                Assert.Contains("16 hexadecimal digits", LastText(closer));
                Assert.False(licenseManager.Register("GV00000000000001", "0123456789ABCDE"));
                Assert.Contains("16 hexadecimal digits", LastText(closer));
            }
            // None of the refusals leaves the manager registered.
            Assert.False(licenseManager.IsRegistered());
        }

        [Fact]
        public void RegisterLicenseOfflineIsRefusedWithTheFormsMessages()
        {
            using (MainWindow viewer = new MainWindow())
            {
                viewer.Start();
                string[] texts = null;
                bool isCodeBoxEnabled = true;
                // The closer and the two WhenOpen timers tick inside the modal loops the clicks
                // open, so the dialogs are answered while the PerformClick at the end of the block
                // is still waiting.
                using (DialogCloser closer = new DialogCloser())
                using (TestSupport.WhenOpen<RegistrationSelectionForm>(selection =>
                {
                    TestSupport.Find<RadioButton>(selection, "radioButton_offline").Checked = true;
                    TestSupport.Find<Button>(selection, "button_next").PerformClick();
                }))
                using (TestSupport.WhenOpen<LicenseForm>(license =>
                {
                    MaskedTextBox serial = TestSupport.Find<MaskedTextBox>(license, "serialNoMaskedTextBox");
                    Button setSerial = TestSupport.Find<Button>(license, "setSerialNoBtn");
                    serial.Text = VIEWER_SERIAL;
                    setSerial.PerformClick();
                    // Read after the first refused serial: the registration code's box has not
                    // been enabled.
                    isCodeBoxEnabled = TestSupport.Find<GroupBox>(license, "regGroupBox").Enabled;
                    serial.Text = "GS00-0000-0000-0001";
                    setSerial.PerformClick();
                    // the registration code's box stays disabled: its button's handler is called
                    serial.Text = VIEWER_SERIAL;
                    // The handler is called through reflection because its button sits in the
                    // disabled box; the first call has an empty code, the second a 16-digit one.
                    TestSupport.Invoke(license, "registerBtn_Click");
                    TestSupport.Find<MaskedTextBox>(license, "registrationCodeMaskedTextBox").Text = "0123-4567-89AB-CDEF";
                    TestSupport.Invoke(license, "registerBtn_Click");
                    // Five boxes are awaited: the missing hardware identity, the type mismatch,
                    // the empty code, then for the filled code the missing hardware identity again
                    // and the incorrect code.
                    TestSupport.PumpUntil(() => closer.Texts.Count == 5, 3000);
                    texts = closer.Texts.ToArray();
                    license.Close();
                }))
                {
                    viewer.Find<Button>("btnLicense").PerformClick();
                }
                Assert.False(isCodeBoxEnabled);
                Assert.Equal(5, texts.Length);
                Assert.Contains(NO_HARDWARE_IDENTITY, texts[0]);
                Assert.Contains("This license code doesn't match the selected license type.", texts[1]);
                Assert.Contains("Registration code is empty!", texts[2]);
                Assert.Contains(NO_HARDWARE_IDENTITY, texts[3]);
                Assert.Contains("Registration code is incorrect.", texts[4]);
                // The refusals leave FormMain open.
                Assert.False(viewer.Form.IsDisposed);
            }
        }

        [Fact]
        public void PurchaseLicenseOpensTheOfflineRegistrationAndStaysOpenWhenItClosesUnregistered()
        {
            using (MainWindow viewer = new MainWindow())
            {
                viewer.Start();
                bool isLicenseFormShown = false;
                bool isOpenAfterIt = false;
                using (TestSupport.WhenOpen<FormLicenseManagement>(purchase =>
                {
                    // This click waits until the LicenseForm it opens is closed by the second
                    // timer; only then is the purchase window's state read.
                    TestSupport.Find<Button>(purchase, "button_register").PerformClick();
                    isOpenAfterIt = purchase.Visible && purchase.DialogResult == DialogResult.None;
                    purchase.Close();
                }))
                using (TestSupport.WhenOpen<LicenseForm>(license =>
                {
                    isLicenseFormShown = true;
                    license.Close();
                }))
                {
                    viewer.Find<Button>("btnLicenseManagement").PerformClick();
                }
                Assert.True(isLicenseFormShown);
                // Still visible with DialogResult None means the purchase window waited for the
                // registration and did not close itself.
                Assert.True(isOpenAfterIt);
                Assert.False(viewer.Form.IsDisposed);
            }
        }
    }
}
