/*
 * Checks and records a license of one chosen type on this computer, and runs a 30-day trial for
 * each type. Register validates a serial number and a 16-hex-digit registration code against the
 * machine's hardware identity through AuthorizeCode. It then writes eight serial bytes and the
 * code to the authorization file, which IsRegistered reads back to repeat the same check, so both
 * methods must keep one byte layout. The trial stores its UTC start time, passed through
 * Encryption, in a file named after the type, and GetExpiryDateRemaining counts down from it. The
 * registration, trial and unregister methods catch exceptions, log them and report failure through
 * return values or ref parameters.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using MelveTix;

namespace GalvoRix
{
    /// <summary>
    /// Registration (through AuthorizeCode and HardwareIdentity) and trial period of a license type.
    /// </summary>
    public class LicenseManager
    {
        /// <summary>
        /// Values are used as array indices, Software 0 and Viewer 1, so their order must match
        /// MODEL_NAMES and SERIAL_NUMBER_PREFIXES, and a new value needs an entry in both arrays.
        /// </summary>
        public enum LicenseType
        {
            Software,
            Viewer
        }

        // indexed by LicenseType
        private static readonly string[] MODEL_NAMES = new string[] { "GalvoRixSoftware", "GalvoRixViewer" };
        // indexed by LicenseType: a serial number of the type starts with it
        private static readonly string[] SERIAL_NUMBER_PREFIXES = new string[] { "GS", "GV" };
        /// <summary>
        /// Exact length CheckSerialNumber requires; since Encoding.ASCII gives one byte per
        /// character, Register's serial bytes are then 16 long, which its copy from offsets 10 to
        /// 15 relies on.
        /// </summary>
        private const int SERIAL_NUMBER_LENGTH = 16;
        /// <summary>
        /// Bytes read from the hardware identity; SetSerialNumber turns these 8 bytes into 16 hex
        /// digits.
        /// </summary>
        private const int EHI_LENGTH = 8;
        private const int DEMO_PERIOD_IN_DAYS = 30;
        /// <summary>
        /// Used both to write and to parse the start time with the invariant culture, so the two
        /// uses must stay identical or every later read reports the trial data as unreadable.
        /// </summary>
        private const string DEMO_DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Values written to the ref status parameters of SetSerialNumber and RunAsDemoVersion.
        /// </summary>
        private const int RESULT_OK = 0;
        private const int RESULT_FAILED = 1;

        /// <summary>
        /// Root of the startup path, e.g. C:\ for a program started from C:\App\bin; passed to
        /// AuthorizeCode and HardwareIdentity together with the model name.
        /// </summary>
        private string m_applicationDrive = string.Empty;
        /// <summary>
        /// Folder of the trial files; it is created only when RunAsDemoVersion starts a trial.
        /// </summary>
        private string m_licenseDataPath = string.Empty;
        /// <summary>
        /// Picks the model name, serial prefix and trial file for every registration, trial and
        /// single-unregister call, so SetLicenseType must come first for a Viewer license;
        /// UnregisterAllLicense ignores it.
        /// </summary>
        private LicenseType m_licenseType = LicenseType.Software;
        /// <summary>
        /// Errors are always logged; the dialog in ShowError appears only when this is true.
        /// </summary>
        private bool m_isShowDebug = false;

        public LicenseManager(string startupPath)
        {
            m_applicationDrive = Path.GetPathRoot(startupPath);
            m_licenseDataPath = EnvironmentManager.GetCommonDocumentsPath() + Path.DirectorySeparatorChar + Global.SOFTWARE_DATA_FOLDER_NAME
                + Path.DirectorySeparatorChar + Global.LICENSE_DATA_PATH;
        }

        public void SetShowDebug(bool isShowDebug)
        {
            m_isShowDebug = isShowDebug;
        }

        public void SetLicenseType(LicenseType licenseType)
        {
            m_licenseType = licenseType;
        }

        /// <summary>
        /// Strips dashes and spaces, e.g. "0123-4567 89AB-CDEF" becomes "0123456789ABCDEF";
        /// Register does not strip them itself, so a dashed code passed straight to it fails the
        /// 16-digit check.
        /// </summary>
        public static string RemoveCharFromString(string text)
        {
            return text.Replace("-", "").Replace(" ", "");
        }

        /// <summary>
        /// Ordinal, so case-sensitive: a serial starting with "gs" does not match Software. The
        /// length is not checked here.
        /// </summary>
        public bool IsSerialNumMatchTheLicenseType(LicenseType licenseType, string serialNo)
        {
            return serialNo.StartsWith(SERIAL_NUMBER_PREFIXES[(int)licenseType], StringComparison.Ordinal);
        }

        /// <summary>
        /// Returns false when there is no hardware identity, when ReadAuthorizationCodeFromFile
        /// fails, when Authorization rejects the data or on any exception; it never shows a dialog.
        /// </summary>
        public bool IsRegistered()
        {
            try
            {
                byte[] ehi = new byte[EHI_LENGTH];
                if (!GetHardwareIdentity(ref ehi))
                {
                    return false;
                }

                AuthorizeCode authorizeCode = CreateAuthorizeCode(m_licenseType);
                byte[] stored = new byte[16];
                if (!authorizeCode.ReadAuthorizationCodeFromFile(ref stored))
                {
                    return false;
                }

                // Rebuilds a 16-byte serial, the reverse of Register's layout: stored bytes 0-1 go
                // to positions 0-1 and stored bytes 2-7 to positions 10-15, while positions 2-9
                // stay zero.
                byte[] serialBytes = new byte[SERIAL_NUMBER_LENGTH];
                Array.Copy(stored, 0, serialBytes, 0, 2);
                Array.Copy(stored, 2, serialBytes, 10, 6);
                // Stored bytes 8-15 are the registration code that Register accepted.
                byte[] code = new byte[8];
                Array.Copy(stored, 8, code, 0, 8);
                return authorizeCode.Authorization(serialBytes, ehi, code);
            }
            catch (Exception ex)
            {
                AsyncLogWriter.logCatch(this, ex);
                return false;
            }
        }

        /// <summary>
        /// Only validates the serial number and stores nothing; on success authCode receives the
        /// hardware identity formatted for display, error is cleared and registerStatus is
        /// RESULT_OK.
        /// </summary>
        public bool SetSerialNumber(string serialNo, ref string authCode, ref int registerStatus, ref string error)
        {
            try
            {
                byte[] ehi = new byte[EHI_LENGTH];
                if (!CheckSerialNumber(serialNo, ref error))
                {
                    registerStatus = RESULT_FAILED;
                    ShowError(error);
                    return false;
                }
                if (!GetHardwareIdentity(ref ehi))
                {
                    error = "No hardware identity is found on this computer";
                    registerStatus = RESULT_FAILED;
                    ShowError(error);
                    return false;
                }

                string hex = BitConverter.ToString(ehi).Replace("-", "");
                // BitConverter gives uppercase pairs such as "01-23-...-EF"; without dashes the 8
                // bytes make 16 digits, cut into fours, e.g. bytes 01 23 45 67 89 AB CD EF give
                // "0123-4567-89AB-CDEF".
                authCode = hex.Substring(0, 4) + "-" + hex.Substring(4, 4) + "-" + hex.Substring(8, 4) + "-" + hex.Substring(12, 4);
                registerStatus = RESULT_OK;
                error = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                AsyncLogWriter.logCatch(this, ex);
                error = ex.Message;
                registerStatus = RESULT_FAILED;
                ShowError(error);
                return false;
            }
        }

        /// <summary>
        /// Succeeds only when the serial fits the current type, the code is exactly 16 hex digits,
        /// Authorization accepts both for this machine and the file is written; each failure goes
        /// through ShowError and returns false.
        /// </summary>
        public bool Register(string serialNo, string registrationCode)
        {
            try
            {
                string error = string.Empty;
                if (!CheckSerialNumber(serialNo, ref error))
                {
                    ShowError(error);
                    return false;
                }
                // Null for a wrong length or any non-hex character, dashes and spaces included.
                byte[] code = HexStringToBytes(registrationCode);
                if (code == null)
                {
                    ShowError("The registration code must have 16 hexadecimal digits");
                    return false;
                }
                byte[] ehi = new byte[EHI_LENGTH];
                if (!GetHardwareIdentity(ref ehi))
                {
                    ShowError("No hardware identity is found on this computer");
                    return false;
                }

                // Each character becomes one ASCII byte, so the array is 16 long after
                // CheckSerialNumber.
                byte[] serialBytes = Encoding.ASCII.GetBytes(serialNo);
                AuthorizeCode authorizeCode = CreateAuthorizeCode(m_licenseType);
                if (!authorizeCode.Authorization(serialBytes, ehi, code))
                {
                    ShowError("The registration code is incorrect");
                    return false;
                }

                // the serial bytes that Authorization uses (0-1 and 10-15), then the code
                byte[] stored = new byte[16];
                Array.Copy(serialBytes, 0, stored, 0, 2);
                Array.Copy(serialBytes, 10, stored, 2, 6);
                Array.Copy(code, 0, stored, 8, 8);
                // The stored layout must match what IsRegistered rebuilds, or a later IsRegistered
                // call runs Authorization on different bytes.
                if (!authorizeCode.WriteAuthorizationCodeToFile(stored))
                {
                    ShowError("The license file cannot be written");
                    return false;
                }
                AsyncLogWriter.logMessage(this, "Registered license type " + m_licenseType);
                return true;
            }
            catch (Exception ex)
            {
                AsyncLogWriter.logCatch(this, ex);
                ShowError(ex.Message);
                return false;
            }
        }

        public void UnregisterALicense(bool isShowMessage)
        {
            Unregister(new LicenseType[] { m_licenseType }, isShowMessage);
        }

        public void UnregisterAllLicense(bool isShowMessage)
        {
            // Enum.GetValues covers every LicenseType, so the authorization files of both Software
            // and Viewer are removed whatever m_licenseType is; trial files stay.
            Unregister((LicenseType[])Enum.GetValues(typeof(LicenseType)), isShowMessage);
        }

        /// <summary>
        /// Starting a trial twice keeps the first start time: an existing file is left untouched
        /// and the call still reports RESULT_OK.
        /// </summary>
        public void RunAsDemoVersion(ref int result, ref string message)
        {
            try
            {
                string path = GetDemoFilePath();
                if (File.Exists(path))
                {
                    AsyncLogWriter.logMessage(this, "The trial period of license type " + m_licenseType + " has already started");
                }
                else
                {
                    Directory.CreateDirectory(m_licenseDataPath);
                    // UTC with the invariant culture, so time zone or regional settings cannot
                    // shift the time GetExpiryDateRemaining reads back.
                    string startDate = DateTime.UtcNow.ToString(DEMO_DATE_FORMAT, CultureInfo.InvariantCulture);
                    File.WriteAllText(path, new Encryption().Encrypt(startDate));
                    AsyncLogWriter.logMessage(this, "Started the trial period of license type " + m_licenseType);
                }
                result = RESULT_OK;
                message = string.Empty;
            }
            catch (Exception ex)
            {
                AsyncLogWriter.logCatch(this, ex);
                result = RESULT_FAILED;
                message = ex.Message;
                ShowError(message);
            }
        }

        /// <summary>
        /// Whole days left of the trial, 30 down to 0; a missing, unreadable or future start, or
        /// any exception, also gives 0, so 0 cannot tell an expired trial from one never started.
        /// </summary>
        public int GetExpiryDateRemaining()
        {
            try
            {
                string path = GetDemoFilePath();
                if (!File.Exists(path))
                {
                    return 0;
                }

                string startDate = new Encryption().Decrypt(File.ReadAllText(path));
                DateTime start;
                // AssumeUniversal with AdjustToUniversal keeps the parsed time in UTC, matching
                // the UtcNow it is compared with.
                if (!DateTime.TryParseExact(startDate, DEMO_DATE_FORMAT, CultureInfo.InvariantCulture,
                        DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out start))
                {
                    ShowError("The trial data is unreadable");
                    return 0;
                }

                TimeSpan elapsed = DateTime.UtcNow - start;
                // a clock set before the start does not give a trial
                if (elapsed < TimeSpan.Zero)
                {
                    return 0;
                }
                // Elapsed days are truncated: 2 days 23 hours give TotalDays 2.96, cast to 2, so
                // 28 remain; after 31 days, 30 - 31 = -1 is raised to 0.
                return Math.Max(0, DEMO_PERIOD_IN_DAYS - (int)elapsed.TotalDays);
            }
            catch (Exception ex)
            {
                AsyncLogWriter.logCatch(this, ex);
                return 0;
            }
        }

        private AuthorizeCode CreateAuthorizeCode(LicenseType licenseType)
        {
            AuthorizeCode authorizeCode = new AuthorizeCode();
            authorizeCode.SetModelName(MODEL_NAMES[(int)licenseType], m_applicationDrive);
            return authorizeCode;
        }

        /// <summary>
        /// Uses m_licenseType, unlike CreateAuthorizeCode, which takes the type; returns false when
        /// GetEHIFromFile fails.
        /// </summary>
        private bool GetHardwareIdentity(ref byte[] ehi)
        {
            HardwareIdentity hardwareIdentity = new HardwareIdentity();
            hardwareIdentity.SetModelName(MODEL_NAMES[(int)m_licenseType], m_applicationDrive);
            return hardwareIdentity.GetEHIFromFile(ref ehi, 0, EHI_LENGTH);
        }

        /// <summary>
        /// Length is checked first, so a short serial reports the length error even if its prefix
        /// is also wrong.
        /// </summary>
        private bool CheckSerialNumber(string serialNo, ref string error)
        {
            if (serialNo.Length != SERIAL_NUMBER_LENGTH)
            {
                error = "The serial number must have " + SERIAL_NUMBER_LENGTH + " characters";
                return false;
            }
            if (!IsSerialNumMatchTheLicenseType(m_licenseType, serialNo))
            {
                error = "The serial number doesn't match the license type";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Needs exactly 16 hex digits in either case and turns each pair into one byte, e.g.
        /// "0a1B" at the start gives 0x0A and 0x1B; returns null instead of throwing, so Register
        /// shows its own message.
        /// </summary>
        private static byte[] HexStringToBytes(string hex)
        {
            if (hex.Length != 16)
            {
                return null;
            }
            foreach (char c in hex)
            {
                if (!Uri.IsHexDigit(c))
                {
                    return null;
                }
            }

            byte[] bytes = new byte[8];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// The first type whose RemoveACFile throws stops the loop: later types stay registered and
        /// the success message is skipped, the error going through ShowError instead.
        /// </summary>
        private void Unregister(LicenseType[] licenseTypes, bool isShowMessage)
        {
            try
            {
                foreach (LicenseType licenseType in licenseTypes)
                {
                    CreateAuthorizeCode(licenseType).RemoveACFile();
                    AsyncLogWriter.logMessage(this, "Unregistered license type " + licenseType);
                }
                if (isShowMessage)
                {
                    MessageBox.Show(LangTranslator.Translate("The license is unregistered"), LangTranslator.Translate("License"),
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                AsyncLogWriter.logCatch(this, ex);
                ShowError(ex.Message);
            }
        }

        private string GetDemoFilePath()
        {
            // One trial file per type, named after the model name, e.g. GalvoRixViewer inside the
            // license data folder.
            return m_licenseDataPath + Path.DirectorySeparatorChar + MODEL_NAMES[(int)m_licenseType];
        }

        private void ShowError(string error)
        {
            // Logs first, so the error is recorded even when no dialog is shown.
            AsyncLogWriter.logError(this, error);
            if (m_isShowDebug)
            {
                MessageBox.Show(LangTranslator.Translate(error), LangTranslator.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
