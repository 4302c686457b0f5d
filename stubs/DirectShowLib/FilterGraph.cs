// Stand-in for DirectShow's filter graph manager, capture graph builder, sample grabber and video
// renderer. Once running, the graph sends the camera's frames, 15 a second on a worker thread, to the
// sample grabber's callback and then shows them in the owner window's control.
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace DirectShowLib
{
    // GalvoRix releases these objects with Marshal.ReleaseComObject, so they are handed out as COM
    // objects wrapping the managed objects below (Mono on Linux has no CoCreateInstance).
    internal static class ComObjects
    {
        internal const int S_OK = 0;
        internal const int E_NOTIMPL = unchecked((int)0x80004001);
        internal const int E_NOINTERFACE = unchecked((int)0x80004002);
        internal const int E_FAIL = unchecked((int)0x80004005);

        // Mono's ExtensibleClassFactory keeps the creation callbacks of [ComImport] classes in this table.
        internal static void RegisterClasses()
        {
            FieldInfo field = typeof(ExtensibleClassFactory).GetField("hashtable", BindingFlags.NonPublic | BindingFlags.Static);
            Hashtable callbacks = (Hashtable)field.GetValue(null);
            callbacks[typeof(FilterGraph)] = new ObjectCreationDelegate(outer => Marshal.GetIUnknownForObject(new FilterGraphImpl()));
            callbacks[typeof(CaptureGraphBuilder2)] = new ObjectCreationDelegate(outer => Marshal.GetIUnknownForObject(new CaptureGraphBuilder2Impl()));
            callbacks[typeof(SampleGrabber)] = new ObjectCreationDelegate(outer => Marshal.GetIUnknownForObject(new SampleGrabberImpl()));
        }

        internal static object Wrap(object impl, Type comClass)
        {
            IntPtr unknown = Marshal.GetIUnknownForObject(impl);
            object comObject = Marshal.GetTypedObjectForIUnknown(unknown, comClass);
            Marshal.Release(unknown);
            return comObject;
        }
    }

    internal class FilterGraphImpl : IFilterGraph2, IGraphBuilder, IMediaControl, IVideoWindow
    {
        private GarraRexCamera m_source = null;
        private SampleGrabberImpl m_grabber = null;
        private Thread m_streamThread = null;
        private readonly ManualResetEvent m_stopEvent = new ManualResetEvent(false);

        private readonly object m_lockWindow = new object();
        private Control m_owner = null;
        private bool m_isVisible = false;
        private Rectangle m_windowRect = new Rectangle(0, 0, GarraRexCamera.WIDTH, GarraRexCamera.HEIGHT);

        public int AddFilter(IBaseFilter pFilter, string pName)
        {
            // The filters take part once RenderStream connects them.
            return ComObjects.S_OK;
        }

        internal void Connect(GarraRexCamera source, SampleGrabberImpl grabber)
        {
            m_source = source;
            m_grabber = grabber;
        }

        public int Run()
        {
            if ((m_streamThread == null) && (m_source != null))
            {
                m_stopEvent.Reset();
                m_streamThread = new Thread(StreamFrames);
                m_streamThread.IsBackground = true;
                m_streamThread.Start();
            }
            return ComObjects.S_OK;
        }

        public int StopWhenReady()
        {
            if (m_streamThread != null)
            {
                m_stopEvent.Set();
                m_streamThread.Join();
                m_streamThread = null;
            }
            return ComObjects.S_OK;
        }

        private void StreamFrames()
        {
            IntPtr frame = Marshal.AllocHGlobal(GarraRexCamera.FRAME_SIZE);
            try
            {
                Stopwatch clock = Stopwatch.StartNew();
                long frameCount = 0;
                while (true)
                {
                    long wait = frameCount * 1000 / GarraRexCamera.FRAMES_PER_SECOND - clock.ElapsedMilliseconds;
                    if (m_stopEvent.WaitOne((int)Math.Max(wait, 0)))
                    {
                        return;
                    }
                    if (m_source.NextFrame(frame))
                    {
                        m_grabber.Deliver((double)frameCount / GarraRexCamera.FRAMES_PER_SECOND, frame, GarraRexCamera.FRAME_SIZE);
                        ShowFrame(frame);
                    }
                    frameCount++;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(frame);
            }
        }

        public int put_WindowStyle(WindowStyle windowStyle)
        {
            // The style is ignored here, while DirectShow's video window applies it to the window
            // it shows frames in.
            return ComObjects.S_OK;
        }

        public int put_Visible(OABool visible)
        {
            lock (m_lockWindow)
            {
                m_isVisible = (visible != OABool.False);
            }
            return ComObjects.S_OK;
        }

        public int put_Owner(IntPtr owner)
        {
            lock (m_lockWindow)
            {
                // No window of its own is made here: frames are drawn straight onto this control,
                // whereas DirectShow's video renderer places its own child window under the owner.
                m_owner = (owner == IntPtr.Zero) ? null : Control.FromHandle(owner);
            }
            return ComObjects.S_OK;
        }

        public int SetWindowPosition(int left, int top, int width, int height)
        {
            lock (m_lockWindow)
            {
                m_windowRect = new Rectangle(left, top, width, height);
            }
            return ComObjects.S_OK;
        }

        private void ShowFrame(IntPtr frame)
        {
            Control owner;
            Rectangle windowRect;
            lock (m_lockWindow)
            {
                if ((!m_isVisible) || (m_owner == null))
                {
                    return;
                }
                owner = m_owner;
                windowRect = m_windowRect;
            }
            Bitmap picture = ToBitmap(frame);
            try
            {
                owner.BeginInvoke(new MethodInvoker(delegate { DrawFrame(owner, picture, windowRect); }));
            }
            catch (InvalidOperationException)
            {
                // The owner's window is gone (ObjectDisposedException is one too).
                picture.Dispose();
            }
        }

        private void DrawFrame(Control owner, Bitmap picture, Rectangle windowRect)
        {
            using (picture)
            {
                lock (m_lockWindow)
                {
                    if ((owner != m_owner) || (!m_isVisible))
                    {
                        return;
                    }
                }
                if (!owner.IsDisposed)
                {
                    using (Graphics graphics = owner.CreateGraphics())
                    {
                        graphics.DrawImage(picture, windowRect);
                    }
                }
            }
        }

        // The camera's frames are grey (U = V = 128), so the luma bytes alone give the picture.
        private static Bitmap ToBitmap(IntPtr frame)
        {
            byte[] yuy2 = new byte[GarraRexCamera.FRAME_SIZE];
            Marshal.Copy(frame, yuy2, 0, yuy2.Length);
            int[] pixels = new int[GarraRexCamera.WIDTH * GarraRexCamera.HEIGHT];
            for (int i = 0; i < pixels.Length; i++)
            {
                int luma = yuy2[i * 2];
                pixels[i] = unchecked((int)0xFF000000) | (luma << 16) | (luma << 8) | luma;
            }
            Bitmap picture = new Bitmap(GarraRexCamera.WIDTH, GarraRexCamera.HEIGHT, PixelFormat.Format32bppRgb);
            BitmapData bits = picture.LockBits(new Rectangle(0, 0, GarraRexCamera.WIDTH, GarraRexCamera.HEIGHT), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
            Marshal.Copy(pixels, 0, bits.Scan0, pixels.Length);
            picture.UnlockBits(bits);
            return picture;
        }
    }

    internal class CaptureGraphBuilder2Impl : ICaptureGraphBuilder2
    {
        private FilterGraphImpl m_graph = null;

        public int SetFiltergraph(IGraphBuilder pfg)
        {
            m_graph = pfg as FilterGraphImpl;
            return ComObjects.S_OK;
        }

        public int FindInterface(DsGuid pCategory, DsGuid pType, IBaseFilter pf, DsGuid riid, out object ppint)
        {
            // The camera's capture pin offers IAMStreamConfig, the one interface GalvoRix asks for.
            ppint = pf as IAMStreamConfig;
            // pCategory, pType and riid are ignored, while DirectShow looks for the riid interface
            // on a pin that matches the category and type.
            return (ppint == null) ? ComObjects.E_NOINTERFACE : ComObjects.S_OK;
        }

        public int RenderStream(DsGuid PinCategory, DsGuid MediaType, object pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer)
        {
            // PinCategory, MediaType and pfRenderer are ignored and the compressor slot must hold
            // this sample grabber, whereas DirectShow connects any filters given and adds a
            // default renderer when pfRenderer is null.
            GarraRexCamera source = pSource as GarraRexCamera;
            SampleGrabberImpl grabber = pfCompressor as SampleGrabberImpl;
            if ((m_graph == null) || (source == null) || (grabber == null))
            {
                return ComObjects.E_FAIL;
            }
            m_graph.Connect(source, grabber);
            return ComObjects.S_OK;
        }
    }

    internal class SampleGrabberImpl : ISampleGrabber, IBaseFilter
    {
        private ISampleGrabberCB m_callback = null;

        public int SetMediaType(AMMediaType pmt)
        {
            // The camera gives YUY2 video, the one type GalvoRix asks for.
            return ComObjects.S_OK;
        }

        public int GetConnectedMediaType(AMMediaType pmt)
        {
            // This always gives E_NOTIMPL here, while DirectShow's sample grabber fills pmt with
            // the media type of its connected input.
            return ComObjects.E_NOTIMPL;
        }

        public int SetCallback(ISampleGrabberCB pCallback, int WhichMethodToCallback)
        {
            // Only BufferCB (1) is served.
            if (WhichMethodToCallback != 1)
            {
                return ComObjects.E_NOTIMPL;
            }
            m_callback = pCallback;
            return ComObjects.S_OK;
        }

        // As across DirectShow's COM boundary, an exception out of the callback is a failed HRESULT:
        // that frame is lost and the stream goes on.
        internal void Deliver(double sampleTime, IntPtr buffer, int bufferLength)
        {
            if (m_callback != null)
            {
                try
                {
                    m_callback.BufferCB(sampleTime, buffer, bufferLength);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("BufferCB failed, frame dropped: " + ex);
                }
            }
        }
    }
}
