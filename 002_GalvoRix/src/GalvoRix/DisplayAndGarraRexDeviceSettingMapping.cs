/*
 * Saves a map from setting index to display index as an XML list of SettingIdx/DisplayIdx pairs in
 * display_setting.xml, and loads it back. Loading falls back to the identity map whenever the
 * loaded entry count differs from the number of displays. Both saving and loading swallow every
 * exception without logging it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

namespace GalvoRix
{
    [Serializable]
    public class DisplayAndGarraRexDeviceSettingMapping
    {
        public static string SAVE_FILE_NAME = "display_setting.xml";

        public int SettingIdx { get; set; }
        public int DisplayIdx { get; set; }

        public DisplayAndGarraRexDeviceSettingMapping() {
            // -1 marks a field left unset. XmlSerializer builds each item with this constructor,
            // so a value missing from the file stays -1.
            SettingIdx = -1;
            DisplayIdx = -1;
        }

        public static void SaveSetting(string path, Dictionary<int, int> settingIdxAndDisplayIdxDict) {
            List<DisplayAndGarraRexDeviceSettingMapping> mappingList = new List<DisplayAndGarraRexDeviceSettingMapping>();
            foreach (KeyValuePair<int, int> pair in settingIdxAndDisplayIdxDict)
            {
                DisplayAndGarraRexDeviceSettingMapping mapping = new DisplayAndGarraRexDeviceSettingMapping();
                mapping.SettingIdx = pair.Key;
                mapping.DisplayIdx = pair.Value;
                mappingList.Add(mapping);
            }

            try
            {
                // path is joined without a separator, so it must end with one. FileMode.Create
                // replaces any earlier file.
                using (FileStream stream = new FileStream(path + SAVE_FILE_NAME, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<DisplayAndGarraRexDeviceSettingMapping>), new Type[] { typeof(DisplayAndGarraRexDeviceSettingMapping) });
                    serializer.Serialize(stream, mappingList);
                }
            }
            catch
            {
            }
        }

        public static Dictionary<int, int> LoadSetting(string path, int numOfDisplay) {
            Dictionary<int, int> dict = new Dictionary<int, int>();

            try
            {
                if (File.Exists(path + SAVE_FILE_NAME))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<DisplayAndGarraRexDeviceSettingMapping>), new Type[] { typeof(DisplayAndGarraRexDeviceSettingMapping) });
                    var reader = new StringReader(File.ReadAllText(path + SAVE_FILE_NAME));

                    List<DisplayAndGarraRexDeviceSettingMapping> mappingList = (List<DisplayAndGarraRexDeviceSettingMapping>) serializer.Deserialize(reader);
                    for (int index = 0; index < mappingList.Count; index++)
                    {
                        // A repeated SettingIdx overwrites the earlier entry, which leaves fewer
                        // keys than stored items.
                        dict[mappingList[index].SettingIdx] = mappingList[index].DisplayIdx;
                    }
                }
            }
            catch
            {
            }

            // Only the count is checked, not the indexes. For example, numOfDisplay 3 with a
            // missing file, bad XML or only two stored pairs gives {0:0, 1:1, 2:2}.
            if (dict.Count != numOfDisplay)
            {
                dict.Clear();
                for (int index = 0; index < numOfDisplay; index++)
                {
                    dict.Add(index, index);
                }
            }

            return dict;
        }
    }
}
