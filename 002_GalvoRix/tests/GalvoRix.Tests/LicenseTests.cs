using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using LicenseType = GalvoRix.LicenseManager.LicenseType;

namespace GalvoRix.Tests
{
    // The trial and the offline registration, as FormMain joins LicenseManager, LicenseForm and
    // FormLicenseManagement. This machine has no hardware identity, so every registration is refused.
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
            string start = DateTime.UtcNow.AddDays(days).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            File.WriteAllText(TRIAL_FILE, new Encryption().Encrypt(start));
        }

        private static string LastText(DialogCloser closer)
        {
            Assert.True(TestSupport.PumpUntil(() => closer.Texts.Count > 0, 3000));
            string text = closer.Texts[closer.Texts.Count - 1];
            closer.Texts.Clear();
            return text;
        }

        [Fact]
        public void FirstStartBeginsTheTrialAndALaterStartKeepsIt()
        {
            using (new PathBackup(TRIAL_FOLDER))
            {
                int result = -1;
                string message = "unset";
                LicenseManager first = NewViewerManager();
                first.RunAsDemoVersion(ref result, ref message);
                Assert.Equal(0, result);
                Assert.Equal("", message);
                Assert.Equal(30, first.GetExpiryDateRemaining());

                // ten days on, database.sdf is missing again: RunAsDemo runs once more
                WriteTrialStart(-10);
                string started = File.ReadAllText(TRIAL_FILE);
                result = -1;
                LicenseManager later = NewViewerManager();
                later.RunAsDemoVersion(ref result, ref message);
                Assert.Equal(0, result);
                Assert.Equal(started, File.ReadAllText(TRIAL_FILE));
                Assert.Equal(20, later.GetExpiryDateRemaining());
            }
        }

        [Fact]
        public void TrialDaysCountFromItsStartAndEndAtItsLengthWhileUnregistered()
        {
            using (new PathBackup(TRIAL_FOLDER))
            {
                LicenseManager licenseManager = NewViewerManager();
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
            Assert.Equal("GV00000000000001", LicenseManager.RemoveCharFromString(" GV00-0000 0000-0001"));
            Assert.True(licenseManager.IsSerialNumMatchTheLicenseType(LicenseType.Viewer, "GV00000000000001"));
            Assert.False(licenseManager.IsSerialNumMatchTheLicenseType(LicenseType.Viewer, "GS00000000000001"));
            Assert.False(licenseManager.IsSerialNumMatchTheLicenseType(LicenseType.Viewer, "gv00000000000001"));
            Assert.True(licenseManager.IsSerialNumMatchTheLicenseType(LicenseType.Software, "GS00000000000001"));
            Assert.False(licenseManager.IsSerialNumMatchTheLicenseType(LicenseType.Software, "GV00000000000001"));

            string[] serials = { "GV0000000000001", "GS00000000000001", "GV00000000000001" };
            string[] errors = { "The serial number must have 16 characters", "The serial number doesn't match the license type", NO_HARDWARE_IDENTITY };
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
        public void RegisterRefusesABadCodeOrSerialAndAMachineWithoutHardwareIdentity()
        {
            LicenseManager licenseManager = NewViewerManager();
            licenseManager.SetShowDebug(true);
            using (DialogCloser closer = new DialogCloser())
            {
                Assert.False(licenseManager.Register("GV0000000000001", "0123456789ABCDEF"));
                Assert.Contains("The serial number must have 16 characters", LastText(closer));
                Assert.False(licenseManager.Register("GV00000000000001", "0123456789ABCDEG"));
                Assert.Contains("16 hexadecimal digits", LastText(closer));
                Assert.False(licenseManager.Register("GV00000000000001", "0123456789ABCDE"));
                Assert.Contains("16 hexadecimal digits", LastText(closer));
                Assert.False(licenseManager.Register("GV00000000000001", "0123456789ABCDEF"));
                Assert.Contains(NO_HARDWARE_IDENTITY, LastText(closer));
            }
            Assert.False(licenseManager.IsRegistered());
        }

        [Fact]
        public void OfflineRegistrationIsRefusedWithTheFormsMessages()
        {
            OnlineSoftRegCtrl onlineSoftRegCtrl = new OnlineSoftRegCtrl();
            try
            {
                using (DialogCloser closer = new DialogCloser())
                using (LicenseForm form = new LicenseForm(LicenseType.Viewer, onlineSoftRegCtrl, false))
                {
                    form.Show();
                    MaskedTextBox serial = TestSupport.Find<MaskedTextBox>(form, "serialNoMaskedTextBox");
                    serial.Text = VIEWER_SERIAL;
                    Assert.False(form.SetSerialNoHandle());
                    Assert.Contains(NO_HARDWARE_IDENTITY, LastText(closer));
                    Assert.False(TestSupport.Find<GroupBox>(form, "regGroupBox").Enabled);

                    serial.Text = "GS00-0000-0000-0001";
                    Assert.False(form.SetSerialNoHandle());
                    Assert.Contains("This license code doesn't match the selected license type.", LastText(closer));

                    serial.Text = VIEWER_SERIAL;
                    MaskedTextBox code = TestSupport.Find<MaskedTextBox>(form, "registrationCodeMaskedTextBox");
                    FormAccess.Invoke(form, "registerBtn_Click");
                    Assert.Contains("Registration code is empty!", LastText(closer));
                    code.Text = "0123-4567-89AB-CDEF";
                    FormAccess.Invoke(form, "registerBtn_Click");
                    Assert.True(TestSupport.PumpUntil(() => closer.Texts.Count == 2, 3000));
                    Assert.Contains(NO_HARDWARE_IDENTITY, closer.Texts[0]);
                    Assert.Contains("Registration code is incorrect.", closer.Texts[1]);
                    Assert.NotEqual(DialogResult.OK, form.DialogResult);
                }
            }
            finally
            {
                onlineSoftRegCtrl.Close();
                onlineSoftRegCtrl.Dispose();
            }
        }

        [Fact]
        public void PurchaseLicenseOpensTheRegistrationAndIsNotOkWhenItClosesUnregistered()
        {
            using (DialogCloser closer = new DialogCloser())
            using (FormLicenseManagement form = new FormLicenseManagement())
            {
                form.Show();
                TestSupport.Find<Button>(form, "button_register").PerformClick();
                Assert.Contains(closer.Texts, text => text.StartsWith("LicenseForm: "));
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
            }
        }
    }

    internal static class FormAccess
    {
        // a private click handler of a first-commit form
        public static void Invoke(Control control, string handler)
        {
            control.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { control, null });
        }
    }

    // Keeps a copy of a file or folder and puts it back as it was (or removes what was not there) when disposed.
    internal sealed class PathBackup : IDisposable
    {
        private readonly string m_path;
        private readonly string m_copy = TestSupport.NewFolder() + "copy";
        private readonly bool m_isFolder;
        private readonly bool m_isFile;

        public PathBackup(string path)
        {
            m_path = path;
            m_isFolder = Directory.Exists(path);
            m_isFile = File.Exists(path);
            if (m_isFolder)
            {
                CopyFolder(path, m_copy);
                Directory.Delete(path, true);
            }
            else if (m_isFile)
            {
                File.Copy(path, m_copy);
                File.Delete(path);
            }
        }

        private static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string folder in Directory.GetDirectories(from))
            {
                CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
            }
        }

        public void Dispose()
        {
            if (Directory.Exists(m_path))
            {
                Directory.Delete(m_path, true);
            }
            if (File.Exists(m_path))
            {
                File.Delete(m_path);
            }
            if (m_isFolder)
            {
                CopyFolder(m_copy, m_path);
            }
            else if (m_isFile)
            {
                File.Copy(m_copy, m_path);
            }
            Directory.Delete(Path.GetDirectoryName(m_copy), true);
        }
    }
}
