/*
 * Stores which DirectShow device path goes with which setting index in an XML file,
 * usb_setting.xml, and reads that mapping back. SaveSetting gives each device its position in the
 * array it receives, and LoadSetting rebuilds a path-to-index dictionary from the file. Both
 * methods ignore every error.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using DirectShowLib;

namespace GalvoRix
{
    [Serializable] 
    public class USBAndGarraRexDeviceSettingMapping
    {
        /// <summary>
        /// The file name is appended directly to the caller's path, so that path must end with a
        /// directory separator.
        /// </summary>
        public static string SAVE_FILE_NAME = "usb_setting.xml";

        public string DevicePath { get; set; }
        public int SettingIdx { get; set; }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create items during load;
        /// -1 marks an entry with no assigned index.
        /// </summary>
        public USBAndGarraRexDeviceSettingMapping() {
            DevicePath = "";
            SettingIdx = -1;
        }

        /// <summary>
        /// The setting index is the device's position in deviceArr, so reordering the array changes
        /// the saved mapping. Failures to write are ignored silently.
        /// </summary>
        public static void SaveSetting(string path, DsDevice[] deviceArr) {
            List<USBAndGarraRexDeviceSettingMapping> mappingList = new List<USBAndGarraRexDeviceSettingMapping>();
            for (int index = 0; index < deviceArr.Length; index++)
            {
                USBAndGarraRexDeviceSettingMapping mapping = new USBAndGarraRexDeviceSettingMapping();
                mapping.DevicePath = deviceArr[index].DevicePath;
                mapping.SettingIdx = index;
                mappingList.Add(mapping);
            }

            try
            {
                using (FileStream stream = new FileStream(path + SAVE_FILE_NAME, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<USBAndGarraRexDeviceSettingMapping>), new Type[] { typeof(USBAndGarraRexDeviceSettingMapping) });
                    serializer.Serialize(stream, mappingList);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns an empty dictionary when the file is missing or cannot be parsed. Entries with
        /// an empty or null DevicePath are skipped.
        /// </summary>
        public static Dictionary<string, int> LoadSetting(string path) {
            Dictionary<string, int> dict = new Dictionary<string, int>();

            try
            {
                if (File.Exists(path + SAVE_FILE_NAME))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<USBAndGarraRexDeviceSettingMapping>), new Type[] { typeof(USBAndGarraRexDeviceSettingMapping) });
                    var reader = new StringReader(File.ReadAllText(path + SAVE_FILE_NAME));

                    List<USBAndGarraRexDeviceSettingMapping> mappingList = (List<USBAndGarraRexDeviceSettingMapping>) serializer.Deserialize(reader);
                    if (isSettingAvailable(mappingList)) {
                        for (int index = 0; index < mappingList.Count; index++)
                        {
                            if (!String.IsNullOrEmpty(mappingList[index].DevicePath))
                            {
                                // A repeated DevicePath makes Add throw. The catch then ends the
                                // load early, keeping only the entries added before the duplicate.
                                dict.Add(mappingList[index].DevicePath, mappingList[index].SettingIdx);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            

            return dict;
        }

        private static bool isSettingAvailable(List<USBAndGarraRexDeviceSettingMapping> list)
        {
            return list != null;
        }
    }
}
