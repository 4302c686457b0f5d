/*
 * Checks for one folder argument, creates the folder, configures an AsyncLogWriterThread (echo
 * handler, path, type and level filters) and starts it with Run. It then logs a status, a message,
 * an error, a caught exception and a debugging-level line through AsyncLogWriter's static methods,
 * calls Stop, and only after that lists the folder's .txt files with their sizes.
 */
using System;
using System.IO;
using MelveTix;

namespace MelveTix.Example
{
    // A caller of MelveTix: logs through the writer thread into the folder named on the command line.
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: mono MelveTix.Example.exe <log folder>");
                return 1;
            }
            // An existing folder is left as it is, so the listing at the end also shows any .txt
            // files that were already there.
            Directory.CreateDirectory(args[0]);

            AsyncLogWriterThread writer = new AsyncLogWriterThread();
            writer.OnUpdateAsyncLogWriterForm += (sender, message) => Console.Write("logged: " + message);
            writer.SetLogPath(args[0]);
            writer.SetDebugFilterTypes(AsyncLogWriter.DebugFilterTypes.NotDefined, true);
            writer.SetDebugFilterLevel(AsyncLogWriter.DebugFilterLevels.Level2_Notifications);
            writer.Run();

            AsyncLogWriter.logStatus(null, "example started");
            AsyncLogWriter.logMessage(null, "a message");
            AsyncLogWriter.logError(null, "an error");
            try
            {
                throw new InvalidOperationException("a caught exception");
            }
            catch (Exception e)
            {
                AsyncLogWriter.logCatch(null, e);
            }
            AsyncLogWriter.logMessage(null, "a debugging line the filter drops", AsyncLogWriter.DebugFilterTypes.NotDefined, AsyncLogWriter.DebugFilterLevels.Level4_Debugging);

            writer.Stop();

            foreach (string file in Directory.GetFiles(args[0], "*.txt"))
            {
                Console.WriteLine("wrote " + file + " (" + new FileInfo(file).Length + " bytes)");
            }
            return 0;
        }
    }
}
