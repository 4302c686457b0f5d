/*
 * Runs an AsyncLogWriter's WriteLog loop on its own thread, passes path and filter settings
 * through to that writer, and re-raises the writer's form-update event. Callers construct it,
 * configure it, call Run once, and later call Stop, which asks the loop to end, waits, and then
 * disposes the writer.
 */
using System.Threading;

namespace MelveTix
{
    public class AsyncLogWriterThread
    {
        public delegate void UpdateAsyncLogWriterForm(object sender, string message);

        private Thread m_workerThread;
        private AsyncLogWriter m_asynLogWriter;

        public event UpdateAsyncLogWriterForm OnUpdateAsyncLogWriterForm;

        public AsyncLogWriterThread()
        {
            m_asynLogWriter = new AsyncLogWriter();
            // The thread is created here but started only by Run; a Thread can be started once, so
            // a second Run call throws.
            m_workerThread = new Thread(new ThreadStart(m_asynLogWriter.WriteLog));

            // setup event
            m_asynLogWriter.OnUpdateAsyncLogWriterForm += new AsyncLogWriter.UpdateAsyncLogWriterForm(asynLogWriter_OnUpdateAsyncLogWriterForm);
        }

        public void SetLogPath(string path)
        {
            m_asynLogWriter.SetLogPath(path);
        }

        public void SetDebugFilterTypes(AsyncLogWriter.DebugFilterTypes type, bool needToFilter)
        {
            m_asynLogWriter.SetDebugFilterTypes(type, needToFilter);
        }

        public void SetDebugFilterLevel(AsyncLogWriter.DebugFilterLevels level)
        {
            m_asynLogWriter.SetDebugFilterLevel(level);
        }

        public int GetFilterMask()
        {
            return m_asynLogWriter.GetFilterMask();
        }

        public int GetFilterLevel()
        {
            return m_asynLogWriter.GetFilterLevel();
        }

        private void asynLogWriter_OnUpdateAsyncLogWriterForm(object sender, string message)
        {
            // raise the event
            if (null != OnUpdateAsyncLogWriterForm)
            {
                // Passes this wrapper, not the inner writer, as sender.
                OnUpdateAsyncLogWriterForm(this, message);
            }
        }

        public void Run()
        {
            m_workerThread.Start();
        }

        public void Stop()
        {
            // *** raise signal to let thread stop when sleep time is up
            m_asynLogWriter.RequestStop();

            // Join returns false if the loop is still running after 5 seconds. Any exception, such
            // as Join on a never-started thread, is swallowed so Dispose below still runs.
            try
            {
                // *** We give the method 5 seconds to gracefully exit before aborting.
                if (!m_workerThread.Join(5000))
                {
                    m_workerThread.Abort();
                }
            }
            catch
            {
                // Ignore, we're quitting
            }

            m_asynLogWriter.Dispose();
        }
    }
}
