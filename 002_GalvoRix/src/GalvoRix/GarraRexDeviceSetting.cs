/*
 * Holds the alert, unit, fever-range and recording options for one device, and saves or loads a
 * list of them as a single XML file. SaveSetting serializes the whole list and replaces any
 * existing file. It logs any error and does not rethrow it. LoadSetting returns null when the file
 * is missing or cannot be read or deserialized, so callers must handle null. Copy gives a separate
 * instance that can be edited without touching the original.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using MelveTix;

namespace GalvoRix
{
    [Serializable]
    public class GarraRexDeviceSetting
    {
        /// <summary>
        /// Appended directly to the path argument: "C:\Data" gives "C:\DataSetting.xml", so callers
        /// must pass a path that ends with a separator.
        /// </summary>
        public static String SAVE_FILE_NAME = "Setting.xml";

        public int Idx
        {
            get;
            set;
        }
        public Boolean EnableAlertSound
        {
            get;
            set;
        }
        public Boolean UseDeviceMaxValue
        {
            get;
            set;
        }
        public Boolean UseCUnit
        {
            get;
            set;
        }
        public float FeverRangeMin
        {
            get;
            set;
        }
        public float FeverRangeHigh
        {
            get;
            set;
        }
        public Boolean EnableRecording
        {
            get;
            set;
        }
        public string RecordingPath
        {
            get;
            set;
        }
        public int DaysToKeepRecord
        {
            get;
            set;
        }
        public GarraRexDeviceSetting()
        {
            // 預設值
            Idx = -1;
            EnableAlertSound = true;
            UseDeviceMaxValue = false;
            UseCUnit = true;
            FeverRangeMin = 38.0f;
            FeverRangeHigh = 42.0f;
            EnableRecording = true;
            // GetPathRoot keeps only the drive root, e.g. "C:\" for "C:\Program Files\App".
            RecordingPath = Path.GetPathRoot(global::System.Windows.Forms.Application.StartupPath);
            DaysToKeepRecord = 7;                   // 保存天數
        }

        // 複製
        public GarraRexDeviceSetting Copy()
        {
            // Starts from the defaults and then overwrites each property, so a property added to
            // the class must also be copied here or the copy keeps its default.
            GarraRexDeviceSetting newDevSet = new GarraRexDeviceSetting();

            newDevSet.Idx = Idx;
            newDevSet.EnableAlertSound = EnableAlertSound;
            newDevSet.UseDeviceMaxValue = UseDeviceMaxValue;
            newDevSet.UseCUnit = UseCUnit;
            newDevSet.FeverRangeMin = FeverRangeMin;
            newDevSet.FeverRangeHigh = FeverRangeHigh;
            newDevSet.EnableRecording = EnableRecording;
            newDevSet.RecordingPath = RecordingPath;
            newDevSet.DaysToKeepRecord = DaysToKeepRecord;

            return newDevSet;
        }

        public static void SaveSetting(string path, List<GarraRexDeviceSetting> list)
        {
            try
            {
                // FileMode.Create truncates an existing file, and FileShare.None blocks other
                // access while it is written.
                using (System.IO.FileStream stream = new System.IO.FileStream(path + SAVE_FILE_NAME, System.IO.FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    XmlSerializer writer = new XmlSerializer(typeof(List<GarraRexDeviceSetting>));
                    writer.Serialize(stream, list);
                }
            }
            catch (Exception ex)
            {
                AsyncLogWriter.logCatch(null, ex);
            }
        }

        public static List<GarraRexDeviceSetting> LoadSetting(string path)
        {
            List<GarraRexDeviceSetting> list = null;

            try
            {
                if (File.Exists(path + SAVE_FILE_NAME))
                {
                    // XmlSerializer runs the parameterless constructor first, so a property
                    // missing from the XML keeps the default set there.
                    XmlSerializer reader = new XmlSerializer(typeof(List<GarraRexDeviceSetting>));
                    StringReader streamReader = new StringReader(File.ReadAllText(path + SAVE_FILE_NAME));
                    list = (List<GarraRexDeviceSetting>)reader.Deserialize(streamReader);
                }
            }
            catch
            {
            }

            // Null when the file does not exist or any step above threw.
            return list;
        }
    }
}
