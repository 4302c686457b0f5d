/*
 * Tracks event capture for each camera and writes each event's images to disk as pre, trigger and
 * post .jpg files. SavePreEventImages opens an entry for the camera index and saves the latest
 * frames. SaveTriggerEventImages saves the newest frame, and SavePostEventImages is then called
 * for each later frame until the entry's post count reaches zero and the entry is removed. All
 * access to the entries goes through one lock, and a counter in each entry numbers the files.
 * GetImageInfo reads an event's folder back into bitmaps in file name order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GalvoRix.Database;

namespace GalvoRix
{
    public class PrePostEventManager
    {
        /// <summary>
        /// Sets how many frames are saved before the event and how many are needed after it;
        /// entries copy this value when they are created, so changing it later affects only new
        /// entries.
        /// </summary>
        public static int NUM_OF_PRE_OR_POST_IMAGE = 3;

        public enum SaveImageInfoType
        {
            Pre,
            Trigger,
            Post
        }

        public class EventImageCaptureInfo
        {
            /// <summary>
            /// Goes down by one for each saved post image; the entry is removed when it reaches
            /// zero.
            /// </summary>
            public int m_numOfPostCaptureNeeded = NUM_OF_PRE_OR_POST_IMAGE;
            /// <summary>
            /// Counter for one event's files; its value after each increment becomes the next file
            /// name prefix.
            /// </summary>
            public int m_numOfImageCaptured;
            public EventTableRow row;

            public EventImageCaptureInfo(EventTableRow row)
            {
                this.row = row;
            }
        }

        public class EventImageInfo
        {
            public DateTime m_imageDateTime;
            public SaveImageInfoType m_type;
            public System.Drawing.Bitmap m_img;
        }

        public PrePostEventManager(String applicationDataPath)
        {
            m_applicationDataPath = applicationDataPath;
        }

        string m_applicationDataPath;
        #region EventImageCaptureInfoDict
        /// <summary>
        /// Keyed by camera index, so each camera has at most one event in progress.
        /// </summary>
        Dictionary<int, EventImageCaptureInfo> m_eventImageCaptureInfoDict = new Dictionary<int, EventImageCaptureInfo>();
        readonly object m_lockEventImageCaptureInfo = new object();
        public void AddEventImageCaptureInfo(int idx, EventTableRow row)
        {
            lock (m_lockEventImageCaptureInfo)
            {
                if (m_eventImageCaptureInfoDict.ContainsKey(idx))
                {
                    // A new event on a camera whose last event is still open replaces that entry,
                    // which restarts the post count at three and the file numbering at zero.
                    m_eventImageCaptureInfoDict[idx] = new EventImageCaptureInfo(row);
                }
                else
                {
                    m_eventImageCaptureInfoDict.Add(idx, new EventImageCaptureInfo(row));
                }
            }
        }

        public void RemoveEventImageCaptureInfo(int idx)
        {
            lock (m_lockEventImageCaptureInfo)
            {
                if (m_eventImageCaptureInfoDict.ContainsKey(idx))
                {
                    m_eventImageCaptureInfoDict.Remove(idx);
                }
            }
        }

        public EventTableRow GetIsPostEventImageCaptureNeeded(int idx)
        {
            lock (m_lockEventImageCaptureInfo)
            {
                // Returns the event row while post images are still owed and null otherwise, and
                // SavePostEventImages skips the frame on null.
                if (m_eventImageCaptureInfoDict.ContainsKey(idx) && m_eventImageCaptureInfoDict[idx].m_numOfPostCaptureNeeded > 0)
                {
                    return m_eventImageCaptureInfoDict[idx].row;
                }
            }
            return null;
        }

        public void SetCapturedPostImage(int idx)
        {
            lock (m_lockEventImageCaptureInfo)
            {
                if (m_eventImageCaptureInfoDict.ContainsKey(idx))
                {
                    m_eventImageCaptureInfoDict[idx].m_numOfPostCaptureNeeded--;
                    if (m_eventImageCaptureInfoDict[idx].m_numOfPostCaptureNeeded <= 0)
                    {
                        // After three saved post images the count goes 3, 2, 1, 0 and the entry is
                        // removed. This call takes the same lock again, which C# allows on the
                        // same thread.
                        RemoveEventImageCaptureInfo(idx);
                    }
                }
            }
        }

        public void AddCapturedImageCount(int idx)
        {
            lock (m_lockEventImageCaptureInfo)
            {
                if (m_eventImageCaptureInfoDict.ContainsKey(idx))
                {
                    m_eventImageCaptureInfoDict[idx].m_numOfImageCaptured++;
                }
            }
        }

        public int GetCapturedImageCount(int idx)
        {
            {
                lock (m_lockEventImageCaptureInfo)
                {
                    if (m_eventImageCaptureInfoDict.ContainsKey(idx))
                    {
                        return m_eventImageCaptureInfoDict[idx].m_numOfImageCaptured;
                    }
                }
            }

            // An index with no entry reads as 0, so images saved without a prior
            // SavePreEventImages get the prefix 0.
            return 0;
        }
        #endregion

        #region Save Image
        internal void SavePreEventImages(int idx, GarraRexDevice garraRexDevice, EventTableRow row)
        {
            // Registering the entry first numbers the pre images from 1 and turns on post capture
            // for this event.
            AddEventImageCaptureInfo(idx, row);
            List<GarraRexDevice.ImageInfo> listImageInfo = garraRexDevice.GetLastImageList(NUM_OF_PRE_OR_POST_IMAGE);
            for (int i = 0; i < listImageInfo.Count; i++)
            {
                SaveImageInfo(idx, row, listImageInfo[i], SaveImageInfoType.Pre);
            }
        }

        internal void SaveTriggerEventImages(int idx, GarraRexDevice garraRexDevice, EventTableRow row)
        {
            SaveImageInfo(idx, row, garraRexDevice.GetLastImageInfo(), SaveImageInfoType.Trigger);
        }

        internal void SavePostEventImages(int idx, GarraRexDevice.ImageInfo imageInfo)
        {
            EventTableRow row = GetIsPostEventImageCaptureNeeded(idx);
            if (row != null)
            {
                SaveImageInfo(idx, row, imageInfo, SaveImageInfoType.Post);
                SetCapturedPostImage(idx);
            }
        }

        public void SaveImageInfo(int idx, EventTableRow row, GarraRexDevice.ImageInfo info, SaveImageInfoType type)
        {
            if (row == null || info == null)
            {
                return;
            }


            // The folder is EventImage/<idx>/<event time to milliseconds>/ under the application
            // data path, which must end in a separator. GetImageInfo rebuilds this path from
            // row.m_camIdx, so idx must equal that value or the images are not found.
            String saveFullPath = m_applicationDataPath + @"EventImage" + Path.DirectorySeparatorChar + idx + Path.DirectorySeparatorChar + row.m_eventDateTime.ToString("yyyy_MM_dd_HH_mm_ss_fff") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(saveFullPath);


            string saveType = @"";
            switch (type)
            {
                case SaveImageInfoType.Pre: saveType = @"pre"; break;
                case SaveImageInfoType.Trigger: saveType = @"trigger"; break;
                case SaveImageInfoType.Post: saveType = @"post"; break;
            }
            AddCapturedImageCount(idx);
            // With three pre images, one trigger and three post images, the prefixes run from 1 to
            // 7, for example "4_..._trigger.jpg".
            string savePath = GetCapturedImageCount(idx) + @"_" + row.m_eventDateTime.ToString("yyyy_MM_dd_HH_mm_ss_fff") + @"_" + saveType + @".jpg";

            info.m_img.Save(saveFullPath + savePath);
        }
        #endregion Save Image

        public List<EventImageInfo> GetImageInfo(EventTableRow row)
        {
            List<EventImageInfo> list = new List<EventImageInfo>();
            String saveFullPath = m_applicationDataPath + @"EventImage" + Path.DirectorySeparatorChar + row.m_camIdx + Path.DirectorySeparatorChar + row.m_eventDateTime.ToString("yyyy_MM_dd_HH_mm_ss_fff") + Path.DirectorySeparatorChar;
            if (!Directory.Exists(saveFullPath))
            {
                // A missing folder gives an empty list, not an error.
                return list;
            }
            String[] files = Directory.GetFiles(saveFullPath);
            // A string sort orders the files by their numeric prefix, which matches capture order
            // while the prefixes stay single digits.
            Array.Sort(files);
            foreach (String file in files)
            {
                EventImageInfo info = new EventImageInfo();
                // Each bitmap is loaded straight from its file and passed to the caller in the
                // list.
                System.Drawing.Bitmap img = (System.Drawing.Bitmap)System.Drawing.Bitmap.FromFile(file);
                info.m_img = img;
                // The type is read back from a word in the file name; a name containing none of
                // the three words keeps the enum default, Pre.
                if (Path.GetFileName(file).Contains("pre"))
                {
                    info.m_type = SaveImageInfoType.Pre;
                }
                else if (Path.GetFileName(file).Contains("trigger"))
                {
                    info.m_type = SaveImageInfoType.Trigger;
                }
                else if (Path.GetFileName(file).Contains("post"))
                {
                    info.m_type = SaveImageInfoType.Post;
                }
                list.Add(info);
            }

            return list;
        }
    }
}
