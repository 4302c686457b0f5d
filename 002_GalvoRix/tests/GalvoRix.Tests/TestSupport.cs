using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using GalvoRix.Database;
using MelveTix;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalvoRix.Tests
{
    // What the tests share: MelveTix's queues (the program's classes log from their first call),
    // a temporary folder, a message pump, and the closing of the dialogs a test opens.
    public static class TestSupport
    {
        private static bool s_isLogReady;

        public static void InitLog()
        {
            if (!s_isLogReady)
            {
                new AsyncLogWriter();
                s_isLogReady = true;
            }
        }

        public static string NewFolder()
        {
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

        // a copy of the program's empty database.sdf in the folder, connected
        public static DatabaseManager OpenDatabase(string folder)
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "database.sdf"), folder + "database.sdf");
            DatabaseManager databaseManager = new DatabaseManager();
            Assert.True(databaseManager.Connect(folder));
            return databaseManager;
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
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
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return true;
        }
    }

    // The writer thread that shows the lines the program logs, for tests that look at them.
    public class LogCapture : IDisposable
    {
        private readonly AsyncLogWriterThread m_writer = new AsyncLogWriterThread();
        private readonly List<string> m_lines = new List<string>();
        private readonly string m_folder = TestSupport.NewFolder();

        public LogCapture()
        {
            m_writer.OnUpdateAsyncLogWriterForm += (sender, message) => { lock (m_lines) m_lines.Add(message); };
            m_writer.SetLogPath(m_folder);
            m_writer.Run();
        }

        public bool WaitFor(string text, int timeoutMs)
        {
            return TestSupport.PumpUntil(() => { lock (m_lines) return m_lines.Exists(line => line.Contains(text)); }, timeoutMs);
        }

        public void Dispose()
        {
            m_writer.Stop();
            Directory.Delete(m_folder, true);
        }
    }

    // Closes each form that opens modally while it runs (message boxes, dialogs) and keeps their texts.
    public class DialogCloser : IDisposable
    {
        private readonly Timer m_timer = new Timer();
        public readonly List<string> Texts = new List<string>();

        public DialogCloser()
        {
            List<Form> before = new List<Form>();
            foreach (Form form in Application.OpenForms)
            {
                before.Add(form);
            }
            m_timer.Interval = 200;
            m_timer.Tick += (sender, e) =>
            {
                foreach (Form form in new List<Form>(OpenForms()))
                {
                    if (!before.Contains(form) && form.Modal)
                    {
                        Texts.Add(form.GetType().Name + ": " + AllText(form) + MessageText(form));
                        form.Close();
                    }
                }
            };
            m_timer.Start();
        }

        private static IEnumerable<Form> OpenForms()
        {
            foreach (Form form in Application.OpenForms)
            {
                yield return form;
            }
        }

        // Mono's message box draws its text from a field of its own
        private static string MessageText(Form form)
        {
            string text = "";
            foreach (FieldInfo field in form.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (field.FieldType == typeof(string))
                {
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
}
