/*
 * Buffers timestamped log lines from any thread in eleven in-memory queues, and a single worker
 * loop drains them to a GUI event and to fixed-size ring files. Callers use the static log
 * methods, which filter by a type bitmask and a verbosity level and then enqueue under a per-queue
 * lock. WriteLog runs on its own thread: it dequeues entries, raises OnUpdateAsyncLogWriterForm
 * and calls WriteToTextInCyclicMode. The queues, locks, file streams and filter settings are
 * static, so the constructor must run before any log call, and SetLogPath must run before entries
 * can reach disk. Filter settings are read from and saved to the current user's registry;
 * RequestStop ends the loop after a final drain, and Dispose closes the streams.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Collections;
using System.Globalization;
using Microsoft.Win32;


namespace MelveTix
{
    /// <summary>
    /// One instance owns the worker loop and the GUI event. Because the storage it sets up is
    /// static, creating a second instance replaces the queues that the static log methods write
    /// into.
    /// </summary>
    public class AsyncLogWriter : IDisposable
    {
        #region Declaration

        /// <summary>
        /// Levels are numbered 0 to 3, and IsLogNeedToFilter drops any entry whose level number is
        /// above m_filterLevel.
        /// </summary>
        public enum DebugFilterLevels   // for UE and Debug Mode
        {
            Level1_Warning = 0,
            Level2_Notifications,
            Level3_Informational,
            Level4_Debugging
        }
        
        /// <summary>
        /// Each value is a separate bit, so several types can be enabled at once in m_filterMask;
        /// for example NotDefined | PTZ gives 65.
        /// </summary>
        public enum DebugFilterTypes    // for DM only
        {
            NotDefined          = 1,
            SiteManagement      = 2,
            ConnectionManager   = 4,
            OnvifCameraSetting  = 8,
            RaidControlService  = 16,
            RaidControlClient   = 32,
            PTZ                 = 64,
            VideoSettings       = 128,
            PeopleCounting      = 256
        };


        /// <summary>
        /// Set by RequestStop from another thread; volatile makes the WriteLog loop see the change
        /// instead of reusing a cached value.
        /// </summary>
        private volatile bool m_shouldStop;

        /// <summary>
        /// Replaced by SetLogPath, which appends each file name to it with the platform directory
        /// separator.
        /// </summary>
        private string m_logPath = Directory.GetCurrentDirectory();

        /// <summary>
        /// Bitmask of enabled DebugFilterTypes. The starting value 1 enables only NotDefined, which
        /// is the type the short overloads pass.
        /// </summary>
        private static int m_filterMask = 1;
        /// <summary>
        /// Highest level number still logged; the default of 1 lets Level1_Warning and
        /// Level2_Notifications through.
        /// </summary>
        private static int m_filterLevel = (int)DebugFilterLevels.Level2_Notifications;

        /// <summary>
        /// The invariant culture keeps timestamp digits and separators the same whatever the
        /// machine's regional settings.
        /// </summary>
        private static System.Globalization.CultureInfo m_cultureInfo = CultureInfo.InvariantCulture;


        /// <summary>
        /// Indexed by the ALW_QUEUE_ constants; each queue holds formatted strings waiting for
        /// WriteLog.
        /// </summary>
        private static Queue[] m_logQ = null;
        /// <summary>
        /// One lock object per queue, so producers writing to different queues do not block each
        /// other.
        /// </summary>
        private static object[] m_locker = null;
        /// <summary>
        /// Uses the same indexing as m_logQ; entries stay null until SetLogPath opens them.
        /// </summary>
        private static FileStream[] m_fileStream = null;

        /// <summary>
        /// Serializes every file write and Dispose across all streams, because
        /// WriteToTextInCyclicMode is public and static and can also be called from outside the
        /// worker.
        /// </summary>
        private static object m_lockFileStream = new object();

        private static TextWriter m_directTxtWriter = null;

        public delegate void UpdateAsyncLogWriterForm(object sender, String message);


        /// <summary>
        /// Subkey under HKEY_CURRENT_USER that LoadSettings reads and SaveSettings creates.
        /// </summary>
        private const string SETTING_PATH = @"Software\GarraRex\DebugLog";
        private const string SETTING_FILTER_TYPE_VALUE = "FilterType";
        private const string SETTING_FILTER_LEVEL_VALUE = "FilterLevel";

        private const bool ENABLE_LOGGING = true;

        private const bool   DIRECT_TO_HDD          = false;

        private const short DEQUEUE_DELAY_TIME      = 1;
        /// <summary>
        /// Must equal the number of ALW_QUEUE_ indexes, 0 through 10, because every array and loop
        /// is sized by it.
        /// </summary>
        private const short ALW_NUM_OF_LOG_QUEUE    = 11;

        /// <summary>
        /// Per-queue cap: producers discard entries without notice once a queue holds this many,
        /// and each Queue is created with this as its initial capacity.
        /// </summary>
        private const int  MAX_QUEUE_SIZE           = 1000000;
        /// <summary>
        /// Ring limit of 10 MiB (10 * 1024 * 1024 bytes) for the write position in each log file.
        /// </summary>
        private const long MAX_LOG_FILE_SIZE        = 10485760;


        /// <summary>
        /// Written after every entry to mark where the newest data ends. The next entry starts at
        /// the marker's position and overwrites it.
        /// </summary>
        private const string END_OF_FILE_STRING = "\r\n\r\n---end---\r\n\r\n";

        /// <summary>
        /// Written over the start of the old end marker when a file wraps; its length matches the
        /// marker's leading CR LF CR LF ---end--- part.
        /// </summary>
        private const string EMTPY_STRING = "             ";   // 13 characters


        /// <summary>
        /// In .NET format strings the slash is the culture's date separator, so the invariant
        /// culture is what keeps it a literal slash.
        /// </summary>
        private const string LOG_DATE_FORMAT        = "yyyy/MM/dd HH:mm:ss";

        private const string LOG_STATUS_FILE_NAME   = "logStatus.txt";
        private const string LOG_MSG_FILE_NAME      = "logMessage.txt";
        private const string LOG_CATCH_FILE_NAME    = "logCatch.txt";
        private const string LOG_ERR_FILE_NAME      = "logError.txt";
        private const string LOG_EVENT_IMAGE_FILE_NAME = "logEventImage.txt";
        private const string LOG_EVENT_IMAGE_ERROR_FILE_NAME = "logEventImageError.txt";
        private const string LOG_LOCKER             = "logLocker.txt";
        private const string LOG_WDT                = "log_wdt.txt";
        private const string LOG_AVL                = "logAVL.txt";
        private const string LOG_COM_PORT_FILE_NAME = "logComPort.txt";
        private const string LOG_PEOPLE_COUNTING_NAME = "logPeopleCounting.txt";

        /// <summary>
        /// Queue indexes: one index selects the lock, the queue and the file stream together, and
        /// WriteLog skips the GUI event for the LOCKER and WDT indexes.
        /// </summary>
        private const short ALW_QUEUE_LOG_PROGRAM_STATUS    = 0;
        private const short ALW_QUEUE_LOG_MESSAGE           = 1;
        private const short ALW_QUEUE_LOG_CATCH             = 2;
        private const short ALW_QUEUE_LOG_ERROR             = 3;
        private const short ALW_QUEUE_LOG_EVENT_IMAGE       = 4;
        private const short ALW_QUEUE_LOG_EVENT_IMAGE_ERROR = 5;
        private const short ALW_QUEUE_LOG_LOCKER            = 6;
        private const short ALW_QUEUE_LOG_WDT               = 7;
        private const short ALW_QUEUE_LOG_AVL               = 8;
        private const short ALW_QUEUE_LOG_COM_PORT          = 9;
        private const short ALW_QUEUE_LOG_PEOPLE_COUNTING_NAME = 10;


        /// <summary>
        /// Raised on whichever thread runs WriteLog, once for each dequeued entry except LOCKER and
        /// WDT entries.
        /// </summary>
        public event UpdateAsyncLogWriterForm OnUpdateAsyncLogWriterForm;

        #endregion

        #region method_area

        /// <summary>
        /// Allocates the static arrays and then loads the filter settings; a log call made before
        /// this runs would reach null arrays.
        /// </summary>
        public AsyncLogWriter()
        {
            m_logQ = new Queue[ALW_NUM_OF_LOG_QUEUE];
            m_locker = new object[ALW_NUM_OF_LOG_QUEUE];
            m_fileStream = new FileStream[ALW_NUM_OF_LOG_QUEUE];

            for (short i = 0; i < ALW_NUM_OF_LOG_QUEUE; i++)
            {
                m_locker[i] = new object();
                m_logQ[i] = new Queue(MAX_QUEUE_SIZE);
            }

            LoadSettings();
        }

        /// <summary>
        /// Reads the two filter values from the registry and falls back to NotDefined and
        /// Level2_Notifications when the key is absent.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(SETTING_PATH, false))
                {
                    if (rk != null)
                    {
                        // The (int) cast expects DWORD values. A value of any other type throws,
                        // the catch swallows the exception, and the earlier values stay in place.
                        m_filterMask = (int)rk.GetValue(SETTING_FILTER_TYPE_VALUE, (int)DebugFilterTypes.NotDefined);
                        m_filterLevel = (int)rk.GetValue(SETTING_FILTER_LEVEL_VALUE, (int)DebugFilterLevels.Level2_Notifications);
                    }
                    else
                    {
                        m_filterMask = (int)DebugFilterTypes.NotDefined;
                        m_filterLevel = (int)DebugFilterLevels.Level2_Notifications;
                    }
                }
            }
            catch
            {
                // Ignore any error and just use default values
            }
        }

        /// <summary>
        /// Creates the key if needed and stores both values as integers so the next LoadSettings
        /// picks them up. Failures are ignored, and the in-memory values still apply.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(SETTING_PATH))
                {
                    if (rk != null)
                    {
                        rk.SetValue(SETTING_FILTER_TYPE_VALUE, m_filterMask);
                        rk.SetValue(SETTING_FILTER_LEVEL_VALUE, m_filterLevel);
                    }
                }
            }
            catch
            {
                // Ignore any error
            }
            
        }

        /// <summary>
        /// Passing true ORs the type's bit into the mask, which lets that type's entries pass the
        /// filter; false clears the bit. Example: mask 1 with PTZ and true becomes 65, and PTZ with
        /// false returns it to 1.
        /// </summary>
        public void SetDebugFilterTypes(DebugFilterTypes type, bool needToFilter)
        {
            if(needToFilter)
            {
                m_filterMask |= (int)type;
            }
            else
            {
                m_filterMask &= ~((int)type);
            }

            SaveSettings();
        }

        /// <summary>
        /// Entries whose level number is above this value are dropped; for example,
        /// Level3_Informational (2) allows levels 0 to 2.
        /// </summary>
        public void SetDebugFilterLevel(DebugFilterLevels level)
        {
            m_filterLevel = (int)level;

            SaveSettings();
        }

        public int GetFilterMask()
        {
            return m_filterMask;
        }

        public int GetFilterLevel()
        {
            return m_filterLevel;
        }

        /// <summary>
        /// Reads the status queue's count under its lock so the check is consistent with concurrent
        /// enqueues.
        /// </summary>
        public static Boolean IsStatusListEmpty()
        {
            Boolean isEmpty;

            lock (m_locker[ALW_QUEUE_LOG_PROGRAM_STATUS])
            {
                if ((m_logQ[ALW_QUEUE_LOG_PROGRAM_STATUS].Count) > 0)
                {
                    isEmpty = false;
                }
                else
                {
                    isEmpty = true;
                }
            }

            return isEmpty;
        }

        /// <summary>
        /// Opens six of the log files in the new folder.
        /// </summary>
        public void SetLogPath(string logPath)
        {
            try
            {
                m_logPath = logPath;

                // OpenOrCreate keeps existing contents, so the position header from an earlier run
                // is reused and writing resumes where it stopped. ReadWrite access is needed
                // because WriteToTextInCyclicMode reads that header back.
                m_fileStream[ALW_QUEUE_LOG_PROGRAM_STATUS] = new FileStream(m_logPath + Path.DirectorySeparatorChar + LOG_STATUS_FILE_NAME, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                m_fileStream[ALW_QUEUE_LOG_MESSAGE] = new FileStream(m_logPath + Path.DirectorySeparatorChar + LOG_MSG_FILE_NAME, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                m_fileStream[ALW_QUEUE_LOG_CATCH] = new FileStream(m_logPath + Path.DirectorySeparatorChar + LOG_CATCH_FILE_NAME, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                m_fileStream[ALW_QUEUE_LOG_ERROR] = new FileStream(m_logPath + Path.DirectorySeparatorChar + LOG_ERR_FILE_NAME, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                m_fileStream[ALW_QUEUE_LOG_COM_PORT] = new FileStream(m_logPath + Path.DirectorySeparatorChar + LOG_COM_PORT_FILE_NAME, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                m_fileStream[ALW_QUEUE_LOG_PEOPLE_COUNTING_NAME] = new FileStream(m_logPath + Path.DirectorySeparatorChar + LOG_PEOPLE_COUNTING_NAME, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            }
            catch(Exception e)
            {
                // Errors are only printed. Streams assigned before the failing one stay open, and
                // the later ones keep their previous values.
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Builds "[timestamp] text" followed by CR LF, using the current local time. The sender
        /// argument does not appear in the output.
        /// </summary>
        private static String FormatLogText(Object sender, String text)
        {
            try
            {
                if (text != string.Empty && text != null)
                {
                    // format the time stamp
                    DateTime now = DateTime.Now;
                    String timeStamp = now.ToString(LOG_DATE_FORMAT, m_cultureInfo);

                    StringBuilder destString = new StringBuilder("[");
                    destString.Append(timeStamp);
                    destString.Append("] ");
                    destString.Append(text);
                    destString.Append("\r\n");

                    return destString.ToString();
                }
                else
                {
                    // The enqueue methods test for empty or null text before calling here, and
                    // logCatch always passes text containing a comma, so they never reach this
                    // branch.
                    return "Text is empty or null";
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            // Reached only after an exception. A null queued from here is skipped by WriteLog's
            // null check.
            return null;
        }

        /// <summary>
        /// Returns true when the entry should be dropped: first if its level number is above
        /// m_filterLevel, otherwise if its type bit is not set in m_filterMask. With the defaults
        /// (mask 1, level 1), NotDefined at Level2 passes, Level3 is dropped, and PTZ is dropped at
        /// any level because 64 &amp; 1 is 0.
        /// </summary>
        private static bool IsLogNeedToFilter(DebugFilterTypes type, DebugFilterLevels level)
        {
            if ((int)level > m_filterLevel)
            {
                return true;
            }

            if ((m_filterMask & (int)type) > 0 )
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        // *** the following function overload with additional argument such as type and level are used for the host only ***
        public static void logStatus(Object sender, String text)
        {
            // Passes NotDefined at Level2_Notifications, which gets through the default filter.
            logStatus(sender, text, DebugFilterTypes.NotDefined, DebugFilterLevels.Level2_Notifications);
        }

        /// <summary>
        /// Empty text, filtered entries and entries beyond the queue cap are discarded without
        /// notice. Formatting happens inside the lock, so timestamps follow queue order.
        /// </summary>
        public static void logStatus(Object sender, String text, DebugFilterTypes type, DebugFilterLevels level)
        {
            lock (m_locker[ALW_QUEUE_LOG_PROGRAM_STATUS])
            {
                if (text != string.Empty && text != null)
                {
                    // pass unwanted type
                    if (IsLogNeedToFilter(type, level))
                    {
                        return;
                    }

                    if ((m_logQ[ALW_QUEUE_LOG_PROGRAM_STATUS].Count) < MAX_QUEUE_SIZE)
                    {
                        m_logQ[ALW_QUEUE_LOG_PROGRAM_STATUS].Enqueue(FormatLogText(sender, text));
                    }
                }
            }
        }

        // *** the following function overload with additional argument such as type and level are used for the host only ***
        public static void logMessage(Object sender, String text)
        {
            logMessage(sender, text, DebugFilterTypes.NotDefined, DebugFilterLevels.Level2_Notifications);
        }

        public static void logMessage(Object sender, String text, DebugFilterTypes type, DebugFilterLevels level)
        {
            lock (m_locker[ALW_QUEUE_LOG_MESSAGE])
            {
                if (text != string.Empty && text != null)
                {
                    // pass unwanted type
                    if (IsLogNeedToFilter(type, level))
                    {
                        return;
                    }

                    if ((m_logQ[ALW_QUEUE_LOG_MESSAGE].Count) < MAX_QUEUE_SIZE)
                    {
                        m_logQ[ALW_QUEUE_LOG_MESSAGE].Enqueue(FormatLogText(sender, text));
                    }
                }
            }
        }

        // *** the following function overload with additional argument such as type and level are used for the host only ***
        public static void logCatch(Object sender, Exception e)
        {
            logCatch(sender, e, DebugFilterTypes.NotDefined, DebugFilterLevels.Level2_Notifications);
        }

        /// <summary>
        /// Here the cap is checked before the filter. The exception's message and stack trace are
        /// joined with a comma into a single entry.
        /// </summary>
        public static void logCatch(Object sender, Exception e, DebugFilterTypes type, DebugFilterLevels level)
        {
            lock (m_locker[ALW_QUEUE_LOG_CATCH])
            {
                if ((m_logQ[ALW_QUEUE_LOG_CATCH].Count) < MAX_QUEUE_SIZE)
                {
                    String err_string;

                    // pass unwanted type
                    if (IsLogNeedToFilter(type, level))
                    {
                        return;
                    }

                    err_string = e.Message + "," + e.StackTrace;

                    m_logQ[ALW_QUEUE_LOG_CATCH].Enqueue(FormatLogText(sender, err_string));
                }
            }
        }

        // *** the following function overload with additional argument such as type and level are used for the host only ***
        public static void logError(Object sender, String text)
        {
            logError(sender, text, DebugFilterTypes.NotDefined, DebugFilterLevels.Level2_Notifications);
        }

        /// <summary>
        /// type and level are not passed to IsLogNeedToFilter, so every nonempty error text is
        /// queued while the queue is under its cap.
        /// </summary>
        public static void logError(Object sender, String text, DebugFilterTypes type, DebugFilterLevels level)
        {
            lock (m_locker[ALW_QUEUE_LOG_ERROR])
            {
                if (text != string.Empty && text != null)
                {
                    if ((m_logQ[ALW_QUEUE_LOG_ERROR].Count) < MAX_QUEUE_SIZE)
                    {
                        m_logQ[ALW_QUEUE_LOG_ERROR].Enqueue(FormatLogText(sender, text));
                    }
                }
            }
        }

        // *** the following function overload with additional argument such as type and level are used for the host only ***
        public static void logComPortData(Object sender, String text)
        {
            logComPortData(sender, text, DebugFilterTypes.NotDefined, DebugFilterLevels.Level2_Notifications);
        }

        // special filter for host only
        public static void logComPortData(Object sender, String text, DebugFilterTypes type, DebugFilterLevels level)
        {
            // Same filtering and cap as logStatus, applied to the COM port queue and its file.
            lock (m_locker[ALW_QUEUE_LOG_COM_PORT])
            {
                if (text != "" && text != null)
                {
                    // pass unwanted type
                    if (IsLogNeedToFilter(type, level))
                    {
                        return;
                    }

                    if ((m_logQ[ALW_QUEUE_LOG_COM_PORT].Count) < MAX_QUEUE_SIZE)
                    {
                        m_logQ[ALW_QUEUE_LOG_COM_PORT].Enqueue(FormatLogText(sender, text));
                    }
                }
            }
        }

        // pass type and level to filter
        public static void logPeopleCounting(Object sender, String text, DebugFilterTypes type, DebugFilterLevels level)
        {
            // Same filtering and cap as logStatus, applied to the people counting queue. There is
            // no short overload, so callers must supply a type and a level.
            lock (m_locker[ALW_QUEUE_LOG_PEOPLE_COUNTING_NAME])
            {
                if (text != string.Empty && text != null)
                {
                    // pass unwanted type
                    if (IsLogNeedToFilter(type, level))
                    {
                        return;
                    }

                    if ((m_logQ[ALW_QUEUE_LOG_PEOPLE_COUNTING_NAME].Count) < MAX_QUEUE_SIZE)
                    {
                        m_logQ[ALW_QUEUE_LOG_PEOPLE_COUNTING_NAME].Enqueue(FormatLogText(sender, text));
                    }
                }
            }
        }

        /// <summary>
        /// Worker loop meant to run on its own thread until RequestStop. Each pass takes at most
        /// one entry from each queue in index order, so a busy queue cannot starve the others.
        /// </summary>
        public void WriteLog()
        {
            try
            {
                while (!m_shouldStop)
                {
                    for (short i = 0; i < ALW_NUM_OF_LOG_QUEUE; i++)
                    {
                        // The count is read without the lock; Dequeue then runs under the lock and
                        // removes the oldest entry.
                        if (((m_logQ[i]).Count) > 0)
                        {
                            String log;
                            lock (m_locker[i])
                            {
                                log = (String)(m_logQ[i]).Dequeue();
                            }
                            if (log != null && log  != string.Empty)
                            {
                                // LOCKER and WDT entries go to disk only, not to the GUI event.
                                if (i != ALW_QUEUE_LOG_LOCKER && i != ALW_QUEUE_LOG_WDT)
                                {
                                    WriteToGUI(log);
                                }

                                WriteToHDD(i, log);
                                // Sleeps 1 ms after each written entry and 10 ms after each full
                                // pass, which bounds throughput: a pass that writes from all
                                // eleven queues takes roughly 21 ms or more.
                                Thread.Sleep(DEQUEUE_DELAY_TIME);
                            }
                        }
                    }

                    Thread.Sleep(10);
                }

                /**********************************************/
                /* Dump all data in queue before close thread */
                /**********************************************/
                for (short i = 0; i < ALW_NUM_OF_LOG_QUEUE; i++)
                {
                    // After the stop request, each queue is drained completely in index order so
                    // entries queued before the stop still reach disk. Entries added while a queue
                    // is draining are taken too, until that queue reads empty.
                    while (((m_logQ[i]).Count) > 0)
                    {
                        String log;
                        lock (m_locker[i])
                        {
                            log = (String)(m_logQ[i]).Dequeue();
                        }
                        if (log != null && log != string.Empty)
                        {
                            if (i != ALW_QUEUE_LOG_LOCKER && i != ALW_QUEUE_LOG_WDT)
                            {
                                WriteToGUI(log); 
                            }
                       
                            WriteToHDD(i, log);
                            Thread.Sleep(DEQUEUE_DELAY_TIME);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                // Any exception that reaches here ends the worker for good, and entries still
                // queued stay in memory.
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Invokes the handlers synchronously, so a slow handler delays the disk write. A handler
        /// exception is printed, and the entry is still written to disk afterwards.
        /// </summary>
        public void WriteToGUI(String text)
        {
            try
            {
                // raise the event
                if (null != OnUpdateAsyncLogWriterForm)
                {
                    OnUpdateAsyncLogWriterForm(this, text);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Maps a queue index to its file. Every listed index uses the cyclic writer; indexes not
        /// listed, including ALW_QUEUE_LOG_AVL, are ignored.
        /// </summary>
        public void WriteToHDD(short i, String text)
        {
            try
            {
                switch (i)
                {
                    case ALW_QUEUE_LOG_PROGRAM_STATUS:
                        WriteToTextInCyclicMode(i, text);
                        break;
                    case ALW_QUEUE_LOG_MESSAGE:
                        WriteToTextInCyclicMode(i, text);
                        break;
                    case ALW_QUEUE_LOG_CATCH:
                        WriteToTextInCyclicMode(i, text);
                        break;
                    case ALW_QUEUE_LOG_ERROR:
                        WriteToTextInCyclicMode(i, text);
                        break;
                    case ALW_QUEUE_LOG_EVENT_IMAGE:
                        WriteToTextInCyclicMode(i, text);
                        break;
                    case ALW_QUEUE_LOG_EVENT_IMAGE_ERROR:
                        WriteToTextInCyclicMode(i, text);
                        break;
                    case ALW_QUEUE_LOG_LOCKER:
                        WriteToTextInCyclicMode(i, text);
                        break;
                    case ALW_QUEUE_LOG_WDT:
                        WriteToTextInCyclicMode(i, text);
                        break;
                    case ALW_QUEUE_LOG_COM_PORT:
                        WriteToTextInCyclicMode(i, text);
                        break;
                    case ALW_QUEUE_LOG_PEOPLE_COUNTING_NAME: 
                        WriteToTextInCyclicMode(i, text);
                        break;
                    default:
                        break;
                }
            } 
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Keeps each file as a ring. The first 10 bytes hold the next write position as eight
        /// digits plus CR LF, and entries are written from offset 10 onward, each followed by
        /// END_OF_FILE_STRING.
        /// </summary>
        public static void WriteToTextInCyclicMode(int fileStreamIdx, String text)
        {
            try
            {
                lock (m_lockFileStream)
                {
                    long nextPos = 0;
                    string nextPosStr = String.Empty;
                    // Code page 0 selects the system default encoding; positions are counted in
                    // bytes, not characters.
                    Encoding enc = Encoding.GetEncoding(0);

                    if (m_fileStream[fileStreamIdx].Length != 0)
                    {
                        m_fileStream[fileStreamIdx].Seek(0, SeekOrigin.Begin);
                        byte[] buffer = new byte[8];
                        // Reads the eight-digit header; leading zeros are trimmed before parsing.
                        m_fileStream[fileStreamIdx].Read(buffer, 0, 8);

                        // "00000000" trims to an empty string, which fails to parse, leaving 0 and
                        // then 10. "00000050" parses to 50.
                        if (false == long.TryParse(enc.GetString(buffer).TrimStart(new char[] { '0' }), out nextPos))
                        {// including if it is "0"
                            nextPos += 10;
                        }
                    }
                    else
                    {
                        // A new, empty file starts writing just after the 10-byte header.
                        nextPos += 10;
                    }

                    // Wrap: once the position passes 10485760, blanks are written over the old end
                    // marker at that position and writing restarts at offset 10, overwriting the
                    // oldest entries. Example: position 10485800 gets 13 spaces, and the entry
                    // goes to offset 10.
                    if (nextPos > MAX_LOG_FILE_SIZE)
                    {
                        m_fileStream[fileStreamIdx].Seek(nextPos, SeekOrigin.Begin);
                        m_fileStream[fileStreamIdx].Write(enc.GetBytes(EMTPY_STRING), 0, enc.GetByteCount(EMTPY_STRING));

                        nextPos = 10;
                    }

                    m_fileStream[fileStreamIdx].Seek(nextPos, SeekOrigin.Begin);

                    // write log text
                    if (text != null && text != string.Empty)
                    {
                        m_fileStream[fileStreamIdx].Write(enc.GetBytes(text), 0, enc.GetByteCount(text));
                    }

                    // The marker follows the entry but is not counted into nextPos, so the next
                    // entry overwrites it.
                    m_fileStream[fileStreamIdx].Write(enc.GetBytes(END_OF_FILE_STRING), 0, enc.GetByteCount(END_OF_FILE_STRING));

                    m_fileStream[fileStreamIdx].Seek(0, SeekOrigin.Begin);
                    // Advances by the entry's byte count only. Example: starting at 10 with a
                    // 40-byte entry gives 50, stored as "00000050" plus CR LF.
                    nextPos += enc.GetByteCount(text);
                    nextPosStr = nextPos.ToString("D8") + "\r\n";
                    m_fileStream[fileStreamIdx].Write(enc.GetBytes(nextPosStr), 0, enc.GetByteCount(nextPosStr));

                    // Flushes after each entry so the file on disk contains it even if the process
                    // ends.
                    m_fileStream[fileStreamIdx].Flush();
                }
            }
            catch (System.IO.IOException e)
            {
                // Read, seek and write errors are only printed, and the entry is lost.
                Console.WriteLine(e.Message);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Only sets the flag. WriteLog sees it on its next pass, drains the queues and returns, so
        /// Dispose belongs after that thread has finished.
        /// </summary>
        public void RequestStop()
        {
            m_shouldStop = true;
        }

        /// <summary>
        /// Closes each opened stream under the file lock so no write is half done. A later write to
        /// a closed index throws inside WriteToTextInCyclicMode and is only printed.
        /// </summary>
        public void Dispose()
        {
            lock (m_lockFileStream)
            {
                for (int i = 0; i < ALW_NUM_OF_LOG_QUEUE; i++)
                {
                    if (m_fileStream[i] != null)
                    {
                        m_fileStream[i].Close();
                        m_fileStream[i] = null;
                    }
                }
            }
        }

        #endregion
    }
}
