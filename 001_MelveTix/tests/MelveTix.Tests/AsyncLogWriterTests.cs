/*
 * Tests the log writer end to end. Each test starts an AsyncLogWriterThread on a fresh temporary
 * folder, sends lines through the static AsyncLogWriter calls and stops the writer. It then reads
 * the files and the lines raised through OnUpdateAsyncLogWriterForm. Each file is expected to hold
 * an 8-digit position header and CRLF, then one "[yyyy/MM/dd HH:mm:ss] text" line per entry, then
 * END_MARKER. The filter mask and level are also stored in the current user's registry, which all
 * tests share. The restore in the finally block and the disabled test parallelization keep one
 * test from seeing another's settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using MelveTix;
using Microsoft.Win32;
using Xunit;
using Types = MelveTix.AsyncLogWriter.DebugFilterTypes;
using Levels = MelveTix.AsyncLogWriter.DebugFilterLevels;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelveTix.Tests
{
    public class AsyncLogWriterTests : IDisposable
    {
        /// <summary>
        /// The writer leaves this trailer after the last line. The position header points at its
        /// first character, so the next run writes over it: the 17 characters are 4 + 9 + 4.
        /// </summary>
        private const string END_MARKER = "\r\n\r\n---end---\r\n\r\n";
        /// <summary>
        /// A new GUID is taken for each test-class instance, and xUnit builds one instance per
        /// test, so no test reads another test's files.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "MelveTixTests_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Holds every line the writer raises for display. It is locked because the handler runs on
        /// the writer thread.
        /// </summary>
        private readonly List<string> m_shown = new List<string>();
        private AsyncLogWriterThread m_writer;

        public AsyncLogWriterTests()
        {
            Directory.CreateDirectory(m_folder);
            // The writer is built but not started; each test calls Run itself, and Dispose stops
            // it whether or not it ran.
            m_writer = NewWriter();
        }

        public void Dispose()
        {
            // Stop comes first so the writer has finished with the folder before the folder is
            // deleted recursively.
            m_writer.Stop();
            Directory.Delete(m_folder, true);
        }

        private AsyncLogWriterThread NewWriter()
        {
            AsyncLogWriterThread writer = new AsyncLogWriterThread();
            // Turns on the NotDefined type and sets level 2, the baseline that the filter test
            // measures against.
            writer.SetDebugFilterTypes(Types.NotDefined, true);
            writer.SetDebugFilterLevel(Levels.Level2_Notifications);
            writer.OnUpdateAsyncLogWriterForm += (sender, message) => { lock (m_shown) m_shown.Add(message); };
            writer.SetLogPath(m_folder);
            return writer;
        }

        private string Read(string fileName)
        {
            return File.ReadAllText(Path.Combine(m_folder, fileName));
        }

        [Fact]
        public void EachKindOfLineIsWrittenToItsOwnCyclicFileAndShown()
        {
            m_writer.Run();
            AsyncLogWriter.logStatus(this, "status line");
            AsyncLogWriter.logMessage(this, "message line");
            AsyncLogWriter.logCatch(this, new InvalidOperationException("caught line"));
            AsyncLogWriter.logError(this, "error line");
            AsyncLogWriter.logComPortData(this, "com port line");
            AsyncLogWriter.logPeopleCounting(this, "people line", Types.NotDefined, Levels.Level1_Warning);
            // The files are read only after Stop returns, by which point every queued line must
            // have been written.
            m_writer.Stop();

            string status = Read("logStatus.txt");
            // Matches the whole file: an 8-digit header, one stamped line, then the end marker and
            // nothing after it.
            Assert.Matches(@"^\d{8}\r\n\[\d{4}/\d\d/\d\d \d\d:\d\d:\d\d\] status line\r\n" + Regex.Escape(END_MARKER) + "$", status);
            Assert.Contains("] message line\r\n", Read("logMessage.txt"));
            // For an exception the message is followed by a comma and more text, so only this
            // prefix is checked.
            Assert.Contains("] caught line,", Read("logCatch.txt"));
            Assert.Contains("] error line\r\n", Read("logError.txt"));
            Assert.Contains("] com port line\r\n", Read("logComPort.txt"));
            Assert.Contains("] people line\r\n", Read("logPeopleCounting.txt"));
            // One displayed line per call, six in all, while each line went to its own file above.
            Assert.Equal(6, m_shown.Count);
            Assert.Contains(m_shown, line => line.EndsWith("] status line\r\n"));
        }

        [Fact]
        public void FilterDropsLinesAboveTheLevelOutsideTheMaskOrEmptyButNeverErrors()
        {
            m_writer.Run();
            // Level3 is above the Level2 threshold set in NewWriter, so this line is dropped.
            AsyncLogWriter.logMessage(this, "too detailed", Types.NotDefined, Levels.Level3_Informational);
            // PTZ was not turned on in the mask, so this line is dropped.
            AsyncLogWriter.logMessage(this, "type not in mask", Types.PTZ, Levels.Level1_Warning);
            // Empty text is dropped even though its type and level would pass.
            AsyncLogWriter.logMessage(this, "");
            AsyncLogWriter.logStatus(this, "status too detailed", Types.NotDefined, Levels.Level4_Debugging);
            AsyncLogWriter.logMessage(this, "kept", Types.NotDefined, Levels.Level1_Warning);
            // Errors pass regardless of both mask and level.
            AsyncLogWriter.logError(this, "error of any type and level", Types.PTZ, Levels.Level4_Debugging);
            m_writer.Stop();

            string messages = Read("logMessage.txt");
            Assert.Contains("] kept\r\n", messages);
            // Exactly one "] " in the file means none of the three dropped message lines reached
            // it.
            Assert.Single(Regex.Matches(messages, @"\] "));
            // The file exists but is empty; ReadAllText would throw if it were missing.
            Assert.Equal("", Read("logStatus.txt"));
            Assert.Contains("] error of any type and level\r\n", Read("logError.txt"));
            // Only the kept message and the error reach the display.
            Assert.Equal(2, m_shown.Count);
        }

        [Fact]
        public void FilterSettingsAreKeptInTheRegistryForTheNextWriter()
        {
            try
            {
                // Adding PTZ keeps NotDefined, so the stored mask is the OR of both.
                m_writer.SetDebugFilterTypes(Types.PTZ, true);
                m_writer.SetDebugFilterLevel(Levels.Level4_Debugging);
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\GarraRex\DebugLog", true))
                {
                    Assert.Equal((int)(Types.NotDefined | Types.PTZ), key.GetValue("FilterType"));
                    Assert.Equal((int)Levels.Level4_Debugging, key.GetValue("FilterLevel"));
                    // values the filter does not hold now: only the registry gives them to the next writer
                    key.SetValue("FilterType", (int)(Types.NotDefined | Types.VideoSettings));
                    key.SetValue("FilterLevel", (int)Levels.Level3_Informational);
                }

                m_writer.Stop();
                // This writer is built without NewWriter, so its mask and level must come from the
                // registry values written just above.
                m_writer = new AsyncLogWriterThread();
                m_writer.SetLogPath(m_folder);
                Assert.Equal((int)(Types.NotDefined | Types.VideoSettings), m_writer.GetFilterMask());
                Assert.Equal((int)Levels.Level3_Informational, m_writer.GetFilterLevel());
            }
            finally
            {
                // Removes both types this test added and restores level 2, so later writers read
                // the baseline that NewWriter expects.
                m_writer.SetDebugFilterTypes(Types.PTZ | Types.VideoSettings, false);
                m_writer.SetDebugFilterLevel(Levels.Level2_Notifications);
            }
        }

        [Fact]
        public void PositionHeaderMovesOnSoANewWriterContinuesOverTheEndMarker()
        {
            m_writer.Run();
            AsyncLogWriter.logMessage(this, "first");
            m_writer.Stop();
            m_writer = NewWriter();
            m_writer.Run();
            AsyncLogWriter.logMessage(this, "second");
            m_writer.Stop();

            string text = Read("logMessage.txt");
            // The header is the first 8 characters, read as a zero-padded offset.
            long position = long.Parse(text.Substring(0, 8));
            // The offset is where END_MARKER starts. For example, a 97-character file gives
            // position 80.
            Assert.Equal(text.Length - END_MARKER.Length, position);
            // "second" follows "first" directly and only one marker remains, so the second writer
            // overwrote the old marker.
            Assert.Matches(@"^\d{8}\r\n\[[^\]]+\] first\r\n\[[^\]]+\] second\r\n" + Regex.Escape(END_MARKER) + "$", text);
        }
    }
}
