/*
 * Stores the reason for a pending application restart as an integer in a text file under the
 * common documents folder, and reads it back. Both methods swallow every exception, and a read
 * that fails for any reason returns Types.None.
 */
using System;
using System.IO;

namespace GalvoRix
{
    class RestartAdminManager
    {
        private static string APP_DATA_PATH = (EnvironmentManager.GetCommonDocumentsPath() + Path.DirectorySeparatorChar + "GalvoRix");
        private static string RESTART_SETTING_FILE_NAME = "RestartSetting.txt";

        public enum Types
        {
            None,
            License,
            ImportWX30
            //Extension for more restart request here.
        }

        public static void SaveRestartType(Types type)
        {
            try
            {
                string filePath = APP_DATA_PATH + Path.DirectorySeparatorChar + RESTART_SETTING_FILE_NAME;

                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                // The enum's integer value is written, so reordering the Types members changes
                // what stored files mean.
                string[] newLines = { Convert.ToInt32(type).ToString() };
                File.WriteAllLines(filePath, newLines);
            }
            catch
            {
            }
        }

        public static Types GetRestartType()
        {
            try
            {
                string filePath = APP_DATA_PATH + Path.DirectorySeparatorChar + RESTART_SETTING_FILE_NAME;

                if (File.Exists(filePath))
                {
                    string[] lines = { };
                    lines = File.ReadAllLines(filePath);//Line=0 is for restart information.(Extensibility is considered).
                    // An empty file gives an empty array, so lines[0] throws and the catch leads
                    // to None.
                    if (lines != null && !string.IsNullOrEmpty(lines[0]))
                    {
                        // The cast does not check the number against the members; non-numeric text
                        // throws into the catch.
                        return (Types)Convert.ToInt32(lines[0]);
                    }
                }
            }
            catch
            {

            }

            return Types.None;
        }
    }
}
