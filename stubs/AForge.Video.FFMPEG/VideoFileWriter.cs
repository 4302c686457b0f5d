// Stands in for AForge.Video.FFMPEG.VideoFileWriter (AForge.NET): writes frames into a video file.
// The frames are piped raw (BGRA) to Debian's ffmpeg program, which encodes them as MPEG-4 video
// into the named file.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace AForge.Video.FFMPEG
{
    public class VideoFileWriter
    {
        private Process m_process = null;
        private Stream m_input = null;
        private int m_width;
        private int m_height;
        private byte[] m_frame;

        public bool IsOpen
        {
            get { return m_process != null; }
        }

        public void Open(String fileName, int width, int height, int frameRate, VideoCodec codec)
        {
            m_width = width;
            m_height = height;
            m_frame = new byte[width * height * 4];
            ProcessStartInfo info = new ProcessStartInfo("ffmpeg");
            info.Arguments = "-y -loglevel error -f rawvideo -pix_fmt bgra -s " + width + "x" + height + " -r " + frameRate +
                " -i - -c:v mpeg4 -b:v 400000 -pix_fmt yuv420p \"" + fileName + "\"";
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            m_process = Process.Start(info);
            m_input = m_process.StandardInput.BaseStream;
        }

        public void WriteVideoFrame(Bitmap frame)
        {
            BitmapData data = frame.LockBits(new Rectangle(0, 0, m_width, m_height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                // 32 bits a pixel: the rows follow each other without padding
                Marshal.Copy(data.Scan0, m_frame, 0, m_frame.Length);
            }
            finally
            {
                frame.UnlockBits(data);
            }
            m_input.Write(m_frame, 0, m_frame.Length);
        }

        public void Close()
        {
            if (m_process == null)
            {
                return;
            }
            m_input.Close();
            m_process.WaitForExit();
            m_process.Dispose();
            m_process = null;
            m_input = null;
        }
    }
}
