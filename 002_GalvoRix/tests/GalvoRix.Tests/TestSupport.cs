using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MelveTix;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalvoRix.Tests
{
    // What the tests share: MelveTix's queues (the program's classes log from their first call),
    // a temporary folder, a message pump, and the dialogs a test answers or closes.
    public static class TestSupport
    {
        /// <summary>
        /// MainWindow sets this to its camera folder and clears it again on Dispose.
        /// </summary>
        public const string CAMERA_FOLDER_VARIABLE = "DIRECTSHOW_STANDIN_CAMERAS";
        /// <summary>
        /// At the program's default range this shows as Temp 36.5, Max 37.0 and Ems 0.98, below the
        /// 38.0 fever start.
        /// </summary>
        public const string NORMAL_READING = "36.5 37.0 0.98";

        private static bool s_isLogReady;

        public static void InitLog()
        {
            // The flag has no lock. The assembly attribute above runs the tests one at a time.
            if (!s_isLogReady)
            {
                // The writer is built only for what its constructor sets up. The instance is not
                // kept.
                new AsyncLogWriter();
                s_isLogReady = true;
            }
        }

        public static string NewFolder()
        {
            // The "N" format gives 32 digits without dashes. The trailing separator lets callers
            // append a file name with +.
            string folder = Path.Combine(Path.GetTempPath(), "GalvoRixTests_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static void DeleteFolder(string folder)
        {
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            // Searches all descendants and takes the first match. An unknown name throws
            // IndexOutOfRangeException instead of returning null.
            return (T)root.Controls.Find(name, true)[0];
        }

        // pumps this thread's messages until the condition holds or the time is up
        public static bool PumpUntil(Func<bool> condition, int timeoutMs)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                // Forms timers and invoked callbacks run only while messages are pumped.
                // PumpUntil(() => false, n) is therefore a wait of n ms that keeps the program
                // running.
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return true;
        }

        public static List<Form> OpenForms()
        {
            List<Form> forms = new List<Form>();
            foreach (Form form in Application.OpenForms)
            {
                forms.Add(form);
            }
            return forms;
        }

        // answers the first form of the type that shows (a dialog the program opens modally) once;
        // after 20 s every dialog still open is closed, so a test that waits on one fails instead of hanging
        public static IDisposable WhenOpen<T>(Action<T> answer) where T : Form
        {
            DateTime giveUp = DateTime.Now.AddSeconds(20);
            bool isAnswered = false;
            // This is a Forms timer, so it ticks only inside a message loop: the modal dialog's
            // own, or PumpUntil. Disposing the returned timer stops it.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in OpenForms())
                {
                    // Past the deadline every modal form is closed, including one already
                    // answered.
                    if (DateTime.Now > giveUp && form.Modal)
                    {
                        form.Close();
                    }
                    else if (!isAnswered && form is T && form.Visible)
                    {
                        isAnswered = true;
                        answer((T)form);
                    }
                }
            };
            timer.Start();
            return timer;
        }

        // a private handler of a first-commit form
        public static void Invoke(Control control, string handler)
        {
            // The handler gets the control itself as sender and null as its EventArgs.
            control.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { control, null });
        }

        // a click or double-click as the control raises it for the mouse
        public static void Click(Control control)
        {
            // This raises Click directly, with no mouse message, so it also runs on a control that
            // is not visible.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        public static void DoubleClick(Control control, MouseButtons button)
        {
            // Two clicks at (5, 5), wheel delta 0.
            typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(button, 2, 5, 5, 0) });
        }
    }

    // Closes each message box that opens while it runs and keeps its text.
    public class DialogCloser : IDisposable
    {
        private readonly Timer m_timer = new Timer();
        public readonly List<string> Texts = new List<string>();

        public DialogCloser()
        {
            // Forms already open are left alone.
            List<Form> before = TestSupport.OpenForms();
            m_timer.Interval = 200;
            m_timer.Tick += (sender, e) =>
            {
                foreach (Form form in TestSupport.OpenForms())
                {
                    // Only modal forms from the Windows Forms assembly are closed, such as message
                    // boxes. The program's own dialogs are not.
                    if (!before.Contains(form) && form.Modal && form.GetType().Assembly == typeof(Form).Assembly)
                    {
                        Texts.Add(form.GetType().Name + ": " + AllText(form) + MessageText(form));
                        form.Close();
                    }
                }
            };
            m_timer.Start();
        }

        // Mono's message box draws its text from a field of its own
        private static string MessageText(Form form)
        {
            string text = "";
            foreach (FieldInfo field in form.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (field.FieldType == typeof(string))
                {
                    // Every private string field of the box's own type is added, so a text may
                    // carry more than the message. A null field adds nothing after the space.
                    text += " " + field.GetValue(form);
                }
            }
            return text;
        }

        private static string AllText(Control control)
        {
            string text = control.Text;
            foreach (Control child in control.Controls)
            {
                text += " " + AllText(child);
            }
            return text;
        }

        public void Dispose()
        {
            m_timer.Stop();
            m_timer.Dispose();
        }
    }

    // Keeps a copy of a file or folder and puts it back as it was (or removes what was not there) when disposed.
    internal sealed class PathBackup : IDisposable
    {
        private readonly string m_path;
        /// <summary>
        /// The copy sits alone in a new temporary folder, and Dispose deletes that whole folder.
        /// </summary>
        private readonly string m_copy = TestSupport.NewFolder() + "copy";
        private readonly bool m_isFolder;
        private readonly bool m_isFile;

        public PathBackup(string path)
        {
            m_path = path;
            // When neither exists, nothing is kept, and Dispose only removes what the test
            // created.
            m_isFolder = Directory.Exists(path);
            m_isFile = File.Exists(path);
            if (m_isFolder)
            {
                CopyFolder(path, m_copy);
                // The original is removed, so the test starts with nothing at the path.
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
            // Whatever the test left at the path goes before the copy is put back.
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

    // FormMain as Program.Main starts it, in this process. Its data folder (/GalvoRix/ here) is put aside and
    // given back as it was; it holds the empty database.sdf, as after the first start (whose RunAsDemo copies it
    // from the start-up folder, here the test host's), and the trial that the program's LicenseManager starts.
    // Each camera reading given is one camera file. FormMain ends every other process of its name, so this
    // project's tests run on their own (the README's test command).
    internal sealed class MainWindow : IDisposable
    {
        public static readonly string DATA_PATH = EnvironmentManager.GetCommonDocumentsPath() + Path.DirectorySeparatorChar
            + "GalvoRix" + Path.DirectorySeparatorChar;

        public readonly string Cameras = TestSupport.NewFolder();
        /// <summary>
        /// Field initializers run before the constructor body, so the data folder is already moved
        /// aside when the constructor creates it afresh.
        /// </summary>
        private readonly PathBackup m_data = new PathBackup(DATA_PATH);
        private List<Form> m_formsBefore;

        public FormMain Form { get; private set; }

        public MainWindow(params string[] readings)
        {
            try
            {
                Directory.CreateDirectory(DATA_PATH);
                // There is no overwrite flag. The folder was just emptied, so the file cannot be
                // there yet.
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "database.sdf"), DATA_PATH + "database.sdf");
                LicenseManager licenseManager = new LicenseManager(Application.StartupPath);
                licenseManager.SetLicenseType(LicenseManager.LicenseType.Viewer);
                int result = 0;
                string message = "";
                licenseManager.RunAsDemoVersion(ref result, ref message);
                for (int i = 0; i < readings.Length; ++i)
                {
                    // Reading i goes to cam(i + 1).txt as one line.
                    File.WriteAllText(Cameras + "cam" + (i + 1) + ".txt", readings[i] + "\n");
                }
                // This is process-wide. It is set last, after every camera file is written.
                Environment.SetEnvironmentVariable(TestSupport.CAMERA_FOLDER_VARIABLE, Cameras);
            }
            catch
            {
                // Form is still null here, so this only clears the variable and deletes the camera
                // folder and the backup.
                Dispose();
                throw;
            }
        }

        public void Start()
        {
            // Windows open before Start are kept out of OpenForm and Close.
            m_formsBefore = TestSupport.OpenForms();
            Form = new FormMain();
            Form.Show();
        }

        // closed and started again on the same data, as after a restart
        public void Restart()
        {
            Close();
            Start();
        }

        public T Find<T>(string name) where T : Control
        {
            return TestSupport.Find<T>(Form, name);
        }

        public Label Label(string tile, string name)
        {
            return TestSupport.Find<Label>(Find<VideoPanel>(tile), name);
        }

        // a form that opened since the start, as the viewer's other windows
        public T OpenForm<T>() where T : Form
        {
            // Gives null when no such form has opened.
            return (T)TestSupport.OpenForms().Find(form => form is T && !m_formsBefore.Contains(form));
        }

        // the lines FormMain logs, as the log window shows them (written by each start, also of GalvoRix.exe)
        public static string Log()
        {
            if (!File.Exists(DATA_PATH + "logMessage.txt"))
            {
                // A missing log reads as empty, so a Contains check in PumpUntil stays false
                // rather than throwing.
                return "";
            }
            // FileShare.ReadWrite allows the read while the program's writer still holds the file
            // open for writing.
            using (FileStream stream = new FileStream(DATA_PATH + "logMessage.txt", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        private void Close()
        {
            Form.Close();
            // Windows opened since Start whose Close only hides them would stay open. They are
            // disposed here so a Restart begins without them.
            foreach (Form form in TestSupport.OpenForms())
            {
                if (!m_formsBefore.Contains(form))
                {
                    form.Dispose();
                }
            }
            Form.Dispose();
        }

        public void Dispose()
        {
            if (Form != null)
            {
                Close();
            }
            // The forms go first, then the data folder is put back.
            Environment.SetEnvironmentVariable(TestSupport.CAMERA_FOLDER_VARIABLE, null);
            TestSupport.DeleteFolder(Cameras);
            m_data.Dispose();
        }
    }
}
