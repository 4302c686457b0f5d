// Stand-in for the GarraRex MS1400T thermal USB camera seen through DirectShow: its capture filter.
// The camera's file holds lines "currentTemp maxTemp emissivity"; each frame carries the next line,
// in turn, looping, and the file is read again at each pass. A frame is YUY2, 320x241: 240 grey rows
// whose brightness follows currentTemp, then the row of readings at offset 320*240*2: currentTemp*10,
// maxTemp*10 and (emissivity-0.01)*100, each a 16-bit little-endian number.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace DirectShowLib
{
    // The COM class the camera's filter is handed out as (KsProxy, the class of USB video capture filters).
    [ComImport, Guid("17CCA71B-ECD7-11D0-B908-00A0C9223196")]
    internal class CameraFilter
    {
    }

    internal class GarraRexCamera : IBaseFilter, IAMStreamConfig
    {
        internal const int WIDTH = 320;
        internal const int HEIGHT = 241;
        internal const int FRAME_SIZE = WIDTH * HEIGHT * 2;
        internal const int FRAMES_PER_SECOND = 15;
        private const int INFO_START = WIDTH * (HEIGHT - 1) * 2;

        private string m_cameraFile;
        private List<double[]> m_readings = new List<double[]>();
        private int m_nextReading = 0;

        public GarraRexCamera(string cameraFile)
        {
            m_cameraFile = cameraFile;
        }

        public int GetFormat(out AMMediaType pmt)
        {
            VideoInfoHeader videoInfoHeader = new VideoInfoHeader();
            videoInfoHeader.BmiHeader.Width = WIDTH;
            videoInfoHeader.BmiHeader.Height = HEIGHT;

            pmt = new AMMediaType();
            pmt.majorType = MediaType.Video;
            pmt.subType = MediaSubType.YUY2;
            pmt.formatType = FormatType.VideoInfo;
            pmt.formatPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(VideoInfoHeader)));
            Marshal.StructureToPtr(videoInfoHeader, pmt.formatPtr, false);
            return 0;
        }

        /// <summary>
        /// Any media type is accepted and ignored here, with 0 (S_OK), whereas a DirectShow capture
        /// pin that is asked for a format it cannot deliver returns an error code.
        /// </summary>
        public int SetFormat(AMMediaType pmt)
        {
            // The camera has one format, the one GetFormat gives.
            return 0;
        }

        // Fills the frame with the next line of the camera file; false when the file has no line to give.
        internal bool NextFrame(IntPtr frame)
        {
            if (m_nextReading >= m_readings.Count)
            {
                m_readings = ReadCameraFile();
                m_nextReading = 0;
                if (m_readings.Count == 0)
                {
                    return false;
                }
            }
            double[] reading = m_readings[m_nextReading];
            m_nextReading++;

            byte[] data = new byte[FRAME_SIZE];
            byte brightness = (byte)Math.Max(0, Math.Min(255, reading[0] * 5));
            for (int i = 0; i < INFO_START; i += 2)
            {
                data[i] = brightness;
                data[i + 1] = 128;
            }
            PutReading(data, INFO_START, reading[0] * 10);
            PutReading(data, INFO_START + 2, reading[1] * 10);
            PutReading(data, INFO_START + 4, (reading[2] - 0.01) * 100);
            Marshal.Copy(data, 0, frame, FRAME_SIZE);
            return true;
        }

        private static void PutReading(byte[] data, int offset, double value)
        {
            int number = (int)Math.Round(value);
            data[offset] = (byte)(number & 0xFF);
            data[offset + 1] = (byte)((number >> 8) & 0xFF);
        }

        private List<double[]> ReadCameraFile()
        {
            List<double[]> readings = new List<double[]>();
            string[] lines;
            try
            {
                lines = File.ReadAllLines(m_cameraFile);
            }
            catch (IOException)
            {
                // The file is gone: the camera gives no frame.
                return readings;
            }
            foreach (string line in lines)
            {
                string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                double[] reading = new double[3];
                if ((parts.Length == 3)
                    && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out reading[0])
                    && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out reading[1])
                    && double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out reading[2]))
                {
                    readings.Add(reading);
                }
            }
            return readings;
        }
    }
}
