// Stand-in for DirectShowLib's DsDevice (the DirectShow device enumerator): it lists one
// GarraRex MS1400T camera for each *.txt file in the folder named by DIRECTSHOW_STANDIN_CAMERAS.
using System;
using System.Collections.Generic;
using System.IO;

namespace DirectShowLib
{
    public class DsDevice
    {
        private const string CAMERA_FOLDER_VARIABLE = "DIRECTSHOW_STANDIN_CAMERAS";
        private DsMoniker m_mon;

        static DsDevice()
        {
            ComObjects.RegisterClasses();
        }

        public DsDevice(DsMoniker mon)
        {
            m_mon = mon;
        }

        public DsMoniker Mon
        {
            get { return m_mon; }
        }

        public string Name
        {
            // The name is fixed here, whereas DirectShowLib reads the moniker's FriendlyName
            // property.
            get { return m_mon == null ? null : "GarraRex MS1400T"; }
        }

        public string DevicePath
        {
            get
            {
                if (m_mon == null)
                {
                    return null;
                }
                return @"@device:pnp:\\?\usb#vid_1d6b&pid_0102&mi_00#" + Path.GetFileName(m_mon.CameraFile) + @"#{65e8773d-8f56-11d0-a3b9-00a0c9223196}\global";
            }
        }

        public static DsDevice[] GetDevicesOfCat(Guid filterCategory)
        {
            List<DsDevice> devices = new List<DsDevice>();
            string folder = Environment.GetEnvironmentVariable(CAMERA_FOLDER_VARIABLE);
            if ((filterCategory == FilterCategory.VideoInputDevice) && (!String.IsNullOrEmpty(folder)) && (Directory.Exists(folder)))
            {
                string[] files = Directory.GetFiles(folder, "*.txt");
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                {
                    devices.Add(new DsDevice(new DsMoniker(file)));
                }
            }
            return devices.ToArray();
        }
    }

    // Stands in for the device's IMoniker: binding it gives the camera's capture filter.
    public class DsMoniker
    {
        private string m_cameraFile;

        internal DsMoniker(string cameraFile)
        {
            m_cameraFile = cameraFile;
        }

        internal string CameraFile
        {
            get { return m_cameraFile; }
        }

        public void BindToObject(object pbc, object pmkToLeft, ref Guid riidResult, out object ppvResult)
        {
            // pbc, pmkToLeft and riidResult are ignored and each call makes a new camera, whereas
            // IMoniker.BindToObject returns the interface riidResult names.
            ppvResult = ComObjects.Wrap(new GarraRexCamera(m_cameraFile), typeof(CameraFilter));
        }
    }
}
