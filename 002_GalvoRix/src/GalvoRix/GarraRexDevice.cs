/*
 * Runs one DirectShow capture graph for one camera. It shows a live preview in a WinForms panel,
 * turns each YUY2 frame into a Bitmap and records the frames into MPEG-4 files that roll over
 * every ten minutes. The constructor stores the settings and starts the expiry timer; Start then
 * builds the graph, fits the video window and, if enabled, opens the first recording. BufferCB
 * receives each frame, keeps a short image history, raises frame events with temperatures read
 * from the buffer and feeds the writer. m_lockImageList guards the history and the writer across
 * the streaming thread, the timers and UI calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DirectShowLib;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using GalvoRix.Database;
using AForge.Video.FFMPEG;
using System.IO;
using System.Timers;
using MelveTix;
using System.Threading;
namespace GalvoRix
{
    /// <summary>
    /// 
    /// http://channel9.msdn.com/forums/coffeehouse/148315-C-iSampleGrabberCB-Buffer-Parameterto-Bitmap/?Pinned=true
    /// https://social.msdn.microsoft.com/Forums/windows/en-US/95e4f76a-54bb-4087-8ec2-4b2a4e1b96ea/problem-using-the-samplecb-callback-with-the-isamplegrabberision-of-the-mixed-dot-net-version?forum=windowsdirectshowdevelopment
    /// http://channel9.msdn.com/Forums/Coffeehouse/97691-2-questions-for-C-c-developers
    /// http://www.ffmpeg.org/doxygen/2.3/avi_8c.html#a38ee16c40a12f1b5081fa8cf55341d64
    /// 
    /// 참조하면좋을사이트 :  http://dyndns.org/work/programming/dshow/
    /// 
    /// </summary>
    public class GarraRexDevice : ISampleGrabberCB
    {
        /// <summary>
        /// Pairs a frame Bitmap with the local time it was taken. An entry held by m_imageQueue has
        /// its bitmap disposed when it is dequeued.
        /// </summary>
        public class ImageInfo
        {
            public DateTime m_imageDateTime;
            public Bitmap m_img;
        }
        /// <summary>
        /// Upper bound on m_imageQueue. Since at most one frame is queued per wall-clock second,
        /// the queue holds roughly the last ten seconds.
        /// </summary>
        const int MAX_IMAGE_QUEUE_SIZE = 10;
        /// <summary>
        /// Raised from BufferCB for every frame, on the graph's streaming thread. Plain webcams
        /// pass a null image and zero readings; other cameras pass the decoded Bitmap, which is the
        /// same object kept in m_lastImageInfo and written to the recorder.
        /// </summary>
        public delegate void FrameReadyEvent(object sender, int idx, System.Drawing.Bitmap image, double currentTemp, double maxTemp, double emissivity);
        public event FrameReadyEvent OnFrameReadyEvent;

        /// <summary>
        /// Raised at most once per wall-clock second, only for non-webcam devices, and always with
        /// a null image.
        /// </summary>
        public delegate void PrePostFrameReadyEvent(object sender, int idx, System.Drawing.Bitmap image, double currentTemp, double maxTemp, double emissivity);
        public event PrePostFrameReadyEvent OnPrePostFrameReadyEvent;

        public enum Status
        {
            Disconnected = 0,
            Connected = 1,
            Error = 2
        };

        public delegate void StatusChangedEvent(object sender,int  idx, Status status);
        public event StatusChangedEvent OnStatusChangedEvent;

        //DirectShow interfaces
        private IVideoWindow m_videoWindow = null;
        private IMediaControl m_mediaControl = null;
        private IFilterGraph2 m_graphBuilder = null;
        private ICaptureGraphBuilder2 m_captureGraphBuilder = null;

        private Panel m_videoPanel = null;

        //Resolution
        private int m_previewWidth = 0;
        private int m_previewHeight = 0;

        //configuration
        private readonly object m_lockImageList = new object();
        const string DEFAULT_CAPTURE_FORMAT = ".mp4";
        string m_captureFormat = DEFAULT_CAPTURE_FORMAT;
        string m_capturePath = "F:\\GalvoRix" + Path.DirectorySeparatorChar + "Recording" + Path.DirectorySeparatorChar;
        string m_lastCaptureFileName = "";

        string m_recordingPath = "";

        /// <summary>
        /// Zero-based camera index; log messages and the recording folder use idx+1.
        /// </summary>
        int m_idx = 0;
        DsROTEntry m_rot = null;

        /// <summary>
        /// Copied from GarraRexDeviceSetting. Start opens a recording only when it is true, and the
        /// ten-minute rollover checks it as well.
        /// </summary>
        bool m_isEnableRecording = true;//is recording
        /// <summary>
        /// Number of days of recordings to keep; zero or less turns off deletion in
        /// m_deleteExpiredRecordTimer_Elapsed.
        /// </summary>
        int m_daysToKeepRecord = 1;
        string m_rootRecordingPath = "";

        /// <summary>
        /// Set in Start. It selects full-height decoding, 30 fps recording and no temperature
        /// parsing.
        /// </summary>
        bool m_isNormalWebCam = false;

        bool m_isRecording = false;
        /// <summary>
        /// Created by StartRecording and closed by StopRecording, both under m_lockImageList.
        /// </summary>
        VideoFileWriter m_writer = null;
        /**
         * Setup
         */

        public DsDevice m_device = null;
        /// <summary>
        /// WinForms timer, so its ticks run on the UI thread. StartRecording starts it and
        /// StopRecording stops it.
        /// </summary>
        System.Windows.Forms.Timer m_changeCapturePathTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// System.Timers timer, so Elapsed runs on a thread-pool thread. It is started in the
        /// constructor, before any graph exists.
        /// </summary>
        System.Timers.Timer m_deleteExpiredRecordTimer = new System.Timers.Timer();
       
        /// <summary>
        /// Classifies a device by a fixed substring of its device path. Any device whose path lacks
        /// that substring is handled as a plain webcam.
        /// </summary>
        public static bool IsGarraRexDevice(DsDevice device)
        {
            if (device.DevicePath.Contains("usb#vid_1d6b&pid_0102"))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Only stores configuration and wires up the timers; no graph is built until Start. The
        /// root folder is computed here from setting.RecordingPath, so moving it later needs
        /// setRecordingPath.
        /// </summary>
        public GarraRexDevice(int idx, DsDevice device, Panel videoPanel,GarraRexDeviceSetting setting)
        {
            m_idx = idx;
            
            m_device = device;
            m_videoPanel = videoPanel;
            m_videoPanel.SizeChanged += m_videoPanel_SizeChanged;
            
            m_isEnableRecording = setting.EnableRecording;
            m_recordingPath = setting.RecordingPath;
            setDaysToKeepRecord(setting.DaysToKeepRecord);
            updateRootFileDir(m_recordingPath, m_idx);

            m_changeCapturePathTimer.Interval = 1000;
            m_changeCapturePathTimer.Tick += m_changeCapturePathTimer_Tick;

            m_deleteExpiredRecordTimer.Interval = 60000;//ever 1min
            m_deleteExpiredRecordTimer.Elapsed += m_deleteExpiredRecordTimer_Elapsed;
            // Starts right away, so old day folders under the root path are pruned even before
            // Start is called.
            m_deleteExpiredRecordTimer.Start();
        }
        /// <summary>
        /// Only recomputes the root folder. An open recording keeps writing to its current file
        /// until the next rollover or RestartRecording.
        /// </summary>
        public void setRecordingPath(string outputFilePath)
        {
            m_recordingPath = outputFilePath;
            updateRootFileDir(m_recordingPath, m_idx);
        }
        /// <summary>
        /// Builds recordingPath\GarraRexMSMViewer\Recording\(idx+1), so camera index 0 records
        /// under folder 1. Both GetCaptureFileName and the expiry sweep work beneath this folder.
        /// </summary>
        public void updateRootFileDir(string recordingPath,int idx)
        {
            m_rootRecordingPath = recordingPath + Path.DirectorySeparatorChar + "GarraRexMSMViewer" + Path.DirectorySeparatorChar + "Recording" + Path.DirectorySeparatorChar  + (idx + 1);
        }
        /// <summary>
        /// No range check is made. The value takes effect at the next expiry sweep, and zero or
        /// less disables deletion.
        /// </summary>
        public void setDaysToKeepRecord(int daysToKeepRecord)
        {
            m_daysToKeepRecord = daysToKeepRecord;
        }
        /// <summary>
        /// A device counts as valid when its Name is neither null nor empty.
        /// </summary>
        public static bool IsValidDevice(DsDevice device)
        {
            return !String.IsNullOrEmpty(device.Name);
        }
        public bool IsValidDevice()
        {
            return GarraRexDevice.IsValidDevice(m_device);
        }
        /// <summary>
        /// Builds and runs the chain source filter, then sample grabber, then renderer on the
        /// Preview pin. If any step throws, it logs, calls CloseInterfaces and returns false. An
        /// unnamed argument returns true without building anything. The validity check uses the
        /// argument, while the webcam flag and the bound filter come from m_device.
        /// </summary>
        public bool Start(DsDevice device)
        {
            if (!GarraRexDevice.IsValidDevice(device))
            {
                return true;
            }
            int hr = 0;
            IBaseFilter sourceFilter = null;
            ISampleGrabber sampleGrabber = null;
            m_isNormalWebCam = !GarraRexDevice.IsGarraRexDevice(m_device);
            try
            {
                GetInterfaces();
                // The capture builder has to be attached to the graph before it can find pins or
                // render streams in it.
                hr = m_captureGraphBuilder.SetFiltergraph(m_graphBuilder as IGraphBuilder);
                DsError.ThrowExceptionForHR(hr);
                sourceFilter = SelectCaptureDevice(m_device);
                hr = m_graphBuilder.AddFilter(sourceFilter, "Video Capture");
                DsError.ThrowExceptionForHR(hr);
                sampleGrabber = new SampleGrabber() as ISampleGrabber;
                // The grabber is configured before it joins the graph, so the YUY2 type constrains
                // the connection that RenderStream makes.
                ConfigureSampleGrabber(sampleGrabber);
                hr = m_graphBuilder.AddFilter(sampleGrabber as IBaseFilter, "Frame Callback");
                DsError.ThrowExceptionForHR(hr);
                // Fills m_previewWidth and m_previewHeight. It must run before RenderStream and
                // SetupVideoWindow, because BufferCB, ResizeWindows and the recorder all size
                // themselves from these values.
                SetConfigParams(m_captureGraphBuilder, sourceFilter);
                m_lastHour = DateTime.Now.Hour;
                // Passing null as the sink lets the builder add a default renderer after the
                // grabber; m_videoWindow then controls that renderer's window.
                hr = m_captureGraphBuilder.RenderStream(
                    PinCategory.Preview, MediaType.Video,
                    sourceFilter, sampleGrabber as IBaseFilter, null);
                DsError.ThrowExceptionForHR(hr);
                SetupVideoWindow();
                hr = m_mediaControl.Run();
                DsError.ThrowExceptionForHR(hr);
                // Set before StartRecording, whose guard returns early while the device is not
                // connected.
                m_isConnected = true;
                if (m_isEnableRecording)
                {
                    StartRecording();
                }

               
            }
            catch (Exception ex)
            {
                AsyncLogWriter.logCatch(this, ex);
                // Tears down a partly built graph. The finally block still releases the local
                // filter references.
                CloseInterfaces();
                return false;
            }
            finally
            {
                // The graph holds its own references to both filters, so these local ones are
                // released whether or not Start succeeded.
                if (sourceFilter != null)
                {
                    Marshal.ReleaseComObject(sourceFilter);
                    sourceFilter = null;
                }
                if (sampleGrabber != null)
                {
                    Marshal.ReleaseComObject(sampleGrabber);
                    sampleGrabber = null;
                }
            }
            return true;
        }

        private void m_videoPanel_SizeChanged(object sender, EventArgs e)
        {
            ResizeWindows();
        }

        /// <summary>
        /// Creates the filter graph and the capture graph builder. The media-control and
        /// video-window fields are other interfaces of the same graph object, obtained by casting.
        /// </summary>
        public void GetInterfaces()
        {
            int hr = 0;
            m_graphBuilder = (IFilterGraph2)new FilterGraph();
            m_captureGraphBuilder = (ICaptureGraphBuilder2)(new CaptureGraphBuilder2());

            m_mediaControl = m_graphBuilder as IMediaControl;
            m_videoWindow = m_graphBuilder as IVideoWindow;

            DsError.ThrowExceptionForHR(hr);
        }
        
        public IBaseFilter SelectCaptureDevice(DsDevice device)
        {
            object dev = null;
            Guid iid = typeof(IBaseFilter).GUID;
            device.Mon.BindToObject(null, null, ref iid, out dev);
            return dev as IBaseFilter;
        }
        /// <summary>
        /// Configure the Sample Grabber,
        /// </summary>
        /// <param name="sampleGrabber"></param>
        private void ConfigureSampleGrabber(ISampleGrabber sampleGrabber)
        {
            // Only the major type, subtype and format type are set, so the grabber accepts YUY2 of
            // any frame size. The size is read separately in SetConfigParams.
            AMMediaType media = new AMMediaType();
            media.majorType = MediaType.Video;
            media.subType = MediaSubType.YUY2;
            media.formatType = FormatType.VideoInfo;
            int hr = sampleGrabber.SetMediaType(media);
            DsError.ThrowExceptionForHR(hr);
            DsUtils.FreeAMMediaType(media);
            media = null;

            // Mode 1 selects BufferCB, so each frame arrives as a raw buffer pointer rather than
            // an IMediaSample.
            hr = sampleGrabber.SetCallback(this, 1);
            DsError.ThrowExceptionForHR(hr);
        }

        private void SetConfigParams(ICaptureGraphBuilder2 capGraph, IBaseFilter capFilter)
        {
            int hr;           
            object o;
            // A failed lookup is caught by the null test below rather than through hr.
            hr = capGraph.FindInterface(PinCategory.Capture, MediaType.Video, capFilter, typeof(IAMStreamConfig).GUID, out o);
            AMMediaType media;
            
            IAMStreamConfig videoStream = o as IAMStreamConfig;
            if (videoStream == null)
            {
                throw new Exception("Failed to get IAMStreamConfig");
            }

            //Get Data
            hr = videoStream.GetFormat(out media);
            DsError.ThrowExceptionForHR(hr);
            VideoInfoHeader videoInfoHeader = new VideoInfoHeader();
            // Width and height come from the current capture format. The header is written back
            // unchanged and applied again with SetFormat, so the camera keeps the mode it
            // reported.
            Marshal.PtrToStructure(media.formatPtr, videoInfoHeader);

            m_previewWidth = videoInfoHeader.BmiHeader.Width;
            m_previewHeight = videoInfoHeader.BmiHeader.Height;
            Marshal.StructureToPtr(videoInfoHeader, media.formatPtr, false);

            hr = videoStream.SetFormat(media);
            DsError.ThrowExceptionForHR(hr);
            DsUtils.FreeAMMediaType(media);
            media = null;
        }
        private void SaveSizeInfo(ISampleGrabber sampleGrabber)
        {
            int hr;

            var media = new AMMediaType();
            hr = sampleGrabber.GetConnectedMediaType(media);
            DsError.ThrowExceptionForHR(hr);

            if ((media.formatType != FormatType.VideoInfo) || (media.formatPtr == IntPtr.Zero))
            {
                throw new NotSupportedException("Unknown Grabber Media Format");
            }

            var videoInfoHeader = (VideoInfoHeader)Marshal.PtrToStructure(media.formatPtr, typeof(VideoInfoHeader));
            DsUtils.FreeAMMediaType(media);
            media = null;
        }
        /// <summary>
        /// Makes the renderer's window a child of the panel, shows it and fits it. Start calls this
        /// after RenderStream, once a renderer exists.
        /// </summary>
        public void SetupVideoWindow()
        {
            int hr = 0;
            hr = m_videoWindow.put_Owner(m_videoPanel.Handle);
            DsError.ThrowExceptionForHR(hr);

            hr = m_videoWindow.put_WindowStyle(WindowStyle.Child);
            DsError.ThrowExceptionForHR(hr);

            hr = m_videoWindow.put_Visible(OABool.True);
            DsError.ThrowExceptionForHR(hr);
            ResizeWindows();
        }
        /// <summary>
        /// Fits the preview inside the panel with its aspect ratio kept, centred along the spare
        /// axis. Example: a panel of 800x400 and a preview of 320x240 give height 600 &gt; 400, so
        /// height becomes 400, width 400*320/240 = 533 and x = 400-266 = 134. It does nothing until
        /// SetConfigParams has set the size.
        /// </summary>
        public void ResizeWindows()
        {
            int hr = 0;
            if((m_previewWidth == 0)||(m_previewHeight == 0))
            {
                return;
            }
            int height  = (int)((float)m_videoPanel.Width / (float)m_previewWidth * m_previewHeight);            
            if (height <= m_videoPanel.Height)
            {
                int width = m_videoPanel.Width;
                hr = m_videoWindow.SetWindowPosition((0), (m_videoPanel.Height / 2) - (height / 2), width, height - 1);
            }
            else
            {
                height = m_videoPanel.Height;
                int width = (int)((float)m_videoPanel.Height * (float)m_previewWidth / m_previewHeight);
                hr = m_videoWindow.SetWindowPosition((m_videoPanel.Width / 2) - width / 2, 0, width, (height - 1));
            }
            DsError.ThrowExceptionForHR(hr);
        }
        /// <summary>
        /// Callback mode 1 sends frames to BufferCB, so this method only fills out the interface.
        /// </summary>
        public int SampleCB(double SampleTime, IMediaSample pSample)
        {
            return 0;
        }

        /// <summary>
        /// Capacity is MAX+1 because BufferCB enqueues before trimming, so the queue briefly holds
        /// 11 entries.
        /// </summary>
        private readonly Queue<ImageInfo> m_imageQueue = new Queue<ImageInfo>(MAX_IMAGE_QUEUE_SIZE + 1);
        /// <summary>
        /// Newest frame, replaced on every callback. Its bitmap is disposed by the next BufferCB
        /// unless m_imageQueue also holds it.
        /// </summary>
        private ImageInfo m_lastImageInfo = null;
        
        public ImageInfo GetLastImageInfo()
        {
            ImageInfo imgInfo = null;
            lock (m_lockImageList)
            {
                imgInfo = m_lastImageInfo;
            }
            return imgInfo;
        }
        /// <summary>
        /// Updated only when OnFrameReadyEvent has subscribers.
        /// </summary>
        public DateTime m_lastFrameDateTime = DateTime.MinValue;
        bool m_isAllowRecording = true;
        /// <summary>
        /// Checked only by StartRecording; clearing it does not stop a recording that is already
        /// running.
        /// </summary>
        public void SetIsAllowRecording(bool allowed)
        {
            m_isAllowRecording = allowed;
        }
        /// <summary>
        /// Returns up to numOfImage of the newest queued frames, oldest first. Example: with 10
        /// queued and numOfImage 3, i runs from 7 to 9. A count of zero or less gives an empty
        /// list. The list holds the same ImageInfo objects as the queue.
        /// </summary>
        public List<ImageInfo> GetLastImageList(int numOfImage)
        {
            lock (m_lockImageList)
            {
                List<ImageInfo> list = new List<ImageInfo>();
                int count = 0;
                for (int i = Math.Max(0, m_imageQueue.Count - numOfImage); i < m_imageQueue.Count; i++)
                {
                    ImageInfo imgInfo = m_imageQueue.ToArray()[i];
                    list.Add(imgInfo);
                    count++;
                    if (count >= numOfImage)
                    {
                        break;
                    }
                }
                return list;
            }
        }
        /// <summary>
        /// Second of the last frame put into m_imageQueue; a frame is queued only when its Second
        /// differs from this.
        /// </summary>
        int m_lastSecond = 0;
        int m_lastHour = 0;
        /// <summary>
        /// Minute of the last ten-minute rollover. Because it starts at 0, a start during minute 0
        /// does not roll over until minute 10.
        /// </summary>
        int m_last10Min = 0;
        /// <summary>
        /// Called once per frame on the streaming thread. It decodes a local copy of the buffer,
        /// updates the history under the lock, raises the events and writes the frame. Last of all,
        /// it blanks the trailing info bytes in the original buffer.
        /// </summary>
        public unsafe int BufferCB(double SampleTime, IntPtr pBuffer, int BufferLen)
        {
            //SampleTime 이 Preview가 시작된 이후 현재 프레임까지의 시간값이다
            const int infoStartPos = 1024 * 150;
            // Everything below reads from this copy. For non-webcam devices, the bytes at
            // infoStartPos (153600) hold 16-bit readings: current temperature at +0, maximum at +2
            // and emissivity at +4.
            Byte[] cameraInfo = new Byte[BufferLen];

            //Copy the cameraInfo back
            Marshal.Copy(pBuffer, cameraInfo, 0, BufferLen);

            //Memory is released before this callback ends !! 6Hrs ago.. Let's copy to local buffer.
            Bitmap img = null;
            // Non-webcam frames are decoded one row shorter than the reported height, which
            // matches the height-1 recorder that StartRecording opens for them.
            if (m_isNormalWebCam )
            {
                img = EnvironmentManager.CreateBitmapFromBytes(EnvironmentManager.YUY2toRGB32(cameraInfo, m_previewWidth, m_previewHeight), m_previewWidth, m_previewHeight);
            }
            else
            {
                img = EnvironmentManager.CreateBitmapFromBytes(EnvironmentManager.YUY2toRGB32(cameraInfo, m_previewWidth, m_previewHeight - 1), m_previewWidth, m_previewHeight - 1);
            }
           
            
            {
                lock (m_lockImageList)
                {
                    // A frame still in the queue is disposed when it is dequeued, so only a
                    // previous frame that never entered the queue is disposed here.
                    if (m_lastImageInfo != null && !m_imageQueue.Contains(m_lastImageInfo))
                    {
                        m_lastImageInfo.m_img.Dispose();
                    }
                    m_lastImageInfo = new ImageInfo();
                    m_lastImageInfo.m_imageDateTime = DateTime.Now;
                    m_lastImageInfo.m_img = img;
                    // Only the first frame of each wall-clock second enters the history.
                    if (m_lastSecond != m_lastImageInfo.m_imageDateTime.Second)
                    {
                        m_imageQueue.Enqueue(m_lastImageInfo);
                        m_lastSecond = m_lastImageInfo.m_imageDateTime.Second;
                        // Enqueue first, then trim: an 11th entry pushes out the oldest, and that
                        // entry's bitmap is disposed.
                        if (m_imageQueue.Count > GarraRexDevice.MAX_IMAGE_QUEUE_SIZE)
                        {
                            m_imageQueue.Dequeue().m_img.Dispose();
                        }
                        if (OnPrePostFrameReadyEvent != null)
                        {
                            const int minute_offset = 0;
                            double currentTemp, maxTemp, emissivity;
                            if (!m_isNormalWebCam)
                            {
                                // Example: bytes 0x2C, 0x01 give (1*256+44)/10 = 30.0. Emissivity
                                // bytes 94, 0 give 0.94 + 0.01 = 0.95.
                                currentTemp = ConvertDataToDouble(cameraInfo[infoStartPos + minute_offset + 0], cameraInfo[infoStartPos + 1 + minute_offset], 10d);
                                maxTemp = ConvertDataToDouble(cameraInfo[infoStartPos + minute_offset + 2], cameraInfo[infoStartPos + 3 + minute_offset], 10d);
                                emissivity = ConvertDataToDouble(cameraInfo[infoStartPos + minute_offset + 4], cameraInfo[infoStartPos + 5 + minute_offset], 100d) + 0.01;
                                // Raised while m_lockImageList is held, so other threads calling
                                // GetLastImageInfo, GetLastImageList or the recording methods wait
                                // until the handler returns.
                                OnPrePostFrameReadyEvent(this, m_idx,null, currentTemp, maxTemp, emissivity);
                            }
                        }
                    }

                }
            }
            /** FrameReady */
            if (OnFrameReadyEvent != null)
            {

                {
                    const int minute_offset = 0;

                    double currentTemp, maxTemp, emissivity;
                    m_lastFrameDateTime = DateTime.Now;
                    if (m_isNormalWebCam)
                    {
                        OnFrameReadyEvent(this, m_idx,null, 0,0, 0);
                    }
                    else
                    {
                        currentTemp = ConvertDataToDouble(cameraInfo[infoStartPos + minute_offset + 0], cameraInfo[infoStartPos + 1 + minute_offset], 10d);
                        maxTemp = ConvertDataToDouble(cameraInfo[infoStartPos + minute_offset + 2], cameraInfo[infoStartPos + 3 + minute_offset], 10d);
                        emissivity = ConvertDataToDouble(cameraInfo[infoStartPos + minute_offset + 4], cameraInfo[infoStartPos + 5 + minute_offset], 100d) + 0.01;
                        // Raised outside the lock. It passes the same bitmap that m_lastImageInfo
                        // holds and that the writer receives next.
                        OnFrameReadyEvent(this,m_idx,img, currentTemp, maxTemp, emissivity);
                    }
                   
                }
                
            }
            lock (m_lockImageList)
            {


                // The lock keeps StopRecording from closing the writer in the middle of a write. A
                // frame that arrives while no file is open is not recorded.
                if ((m_writer != null) && (m_writer.IsOpen))
                {
                    m_writer.WriteVideoFrame(img);
                }
            }
            // Runs after every read of the copy. It overwrites the info region in the original
            // buffer with YUY2 byte pairs of luma 0 and neutral chroma 128, that is, black pixels.
            // Even offsets are luma because infoStartPos is even.
            if (!m_isNormalWebCam)
            {
                byte* p = (byte*)(void*)pBuffer;
                for (int i = infoStartPos; i < BufferLen; i += 2)
                {
                    p[i] = 0;
                    p[i + 1] = 128;
                }
            }

            return 0;
        }


        /// <summary>
        /// Reads b1 as the low byte and b2 as the high byte of an unsigned 16-bit value, then
        /// divides it. The result lies between 0 and 65535/divide.
        /// </summary>
        private double ConvertDataToDouble(byte b1, byte b2, double divide)
        {
            return ((b2 * 256) + b1) / divide;
        }

        /// <summary>
        /// Closes the current file and, if StartRecording's guards pass, opens a new one named for
        /// the current time.
        /// </summary>
        public void RestartRecording()
        {
            AsyncLogWriter.logMessage(this, "RestartRecording");
            StopRecording();
            StartRecording();
        }

        bool m_isConnected = false;
        /// <summary>
        /// Does nothing unless Start has connected, no recording is open and recording is allowed.
        /// It opens an MPEG-4 file at the path for the current time and starts the rollover timer.
        /// Plain webcams record at 30 fps at full height; other devices record at 15 fps with
        /// height-1, matching the bitmaps BufferCB produces.
        /// </summary>
        private void StartRecording()
        {
            AsyncLogWriter.logMessage(this, "StartRecording");
            lock (m_lockImageList)
            {
                if ((!m_isConnected) || (m_isRecording == true) || (!m_isAllowRecording))
                {
                    return;
                }
                m_writer = new VideoFileWriter();
                VideoCodec codec = VideoCodec.MPEG4;

                m_isRecording = true;
                m_changeCapturePathTimer.Start();
                
                if (m_isNormalWebCam)
                {
                    m_writer.Open(GetCaptureFileName(), m_previewWidth, m_previewHeight, 30, codec);
                }
                else
                {
                    m_writer.Open(GetCaptureFileName(), m_previewWidth, m_previewHeight - 1, 15, codec);
                }

            }
        }

        /// <summary>
        /// Works whether or not a recording is open. Close finalizes the file before the writer is
        /// dropped.
        /// </summary>
        private void StopRecording()
        {
            AsyncLogWriter.logMessage(this, "StopRecording");
            lock (m_lockImageList)
            {             
                m_isRecording = false;

                m_changeCapturePathTimer.Stop();
              
                if (m_writer != null)
                {
                    m_writer.Close();

                    m_writer = null;
                }
            }
        }
        
        /// <summary>
        /// Runs every second, stopping itself while it works and restarting at the end. It rolls to
        /// a new file once in each minute that is a multiple of 10. For example, at the first tick
        /// in 14:20, m_last10Min becomes 20 and later ticks in that minute are skipped.
        /// </summary>
        private void m_changeCapturePathTimer_Tick(object sender, EventArgs e)
        {
            m_changeCapturePathTimer.Stop();
            if (m_isEnableRecording)
            {
                DateTime date = DateTime.Now;
                int min = date.Minute;
                if ((min % 10 == 0))
                {
                    if (m_last10Min != DateTime.Now.Minute)
                    {
                        m_last10Min = DateTime.Now.Minute;
                        AsyncLogWriter.logMessage(this, "Time to change capture path.");
                        StopRecording();
                        StartRecording();
                    }
                }
            }          
            m_changeCapturePathTimer.Start();
        }
        /// <summary>
        /// Deletes day folders at least days+1 days old. With 1 day kept, the cutoff is midnight
        /// two days ago, so today's and yesterday's folders stay. When days is zero or less, it
        /// returns without stopping the timer. A folder name that is not yyyy_MM_dd makes
        /// ParseExact throw, which ends this pass; the finally restarts the timer either way.
        /// </summary>
        private void m_deleteExpiredRecordTimer_Elapsed(object sender, EventArgs e)
        {
            if (m_daysToKeepRecord <= 0)
            {
                return;
            }
            m_deleteExpiredRecordTimer.Stop();


            try
            {
                DateTime date = DateTime.Now.Date;
                DateTime deleteExpiredTime = date.AddDays(0 - (m_daysToKeepRecord + 1));
                if((String.IsNullOrEmpty(m_rootRecordingPath)) ||(!Directory.Exists( m_rootRecordingPath )))
                {
                    return;
                }
                string[] directoryDatePathList = Directory.GetDirectories(m_rootRecordingPath);
                for(int i = 0; i < directoryDatePathList.Length; i++)
                {
                    string[] splitedPath = directoryDatePathList[i].Split(Path.DirectorySeparatorChar);
                    string datePath = splitedPath[splitedPath.Length - 1];

                    DateTime dateTime = DateTime.ParseExact(datePath, "yyyy_MM_dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);

                    if (dateTime <= deleteExpiredTime)
                    {
                        if(Directory.Exists ( directoryDatePathList[i] ))
                        {
                            Directory.Delete(directoryDatePathList[i], true);
                            AsyncLogWriter.logMessage(this, "Cam" + (m_idx + 1) + ": [" + directoryDatePathList[i] + "] record has been delete");
                        }
                    }
                }
            }
            finally
            {
                m_deleteExpiredRecordTimer.Start();
            }
        }
        /// <summary>
        /// Builds root\yyyy_MM_dd\hour\yyyy_MM_dd_HH_mm_ss_fff.mp4 and creates the folders. The
        /// hour folder is not zero-padded (9, not 09). The day folder uses the format that the
        /// expiry sweep parses, and m_lastCaptureFileName keeps the path without its extension.
        /// </summary>
        public string GetCaptureFileName()
        {
            DateTime date = DateTime.Now;
            string file = m_rootRecordingPath + Path.DirectorySeparatorChar +
                date.ToString("yyyy_MM_dd") + Path.DirectorySeparatorChar +
                date.Hour + Path.DirectorySeparatorChar;
            if(!Directory.Exists(file))
            {
                Directory.CreateDirectory(file);
            }
            file += date.ToString("yyyy_MM_dd_HH_mm_ss_fff");
            m_lastCaptureFileName = file;
            file += m_captureFormat;

            return file;
        }
        /// <summary>
        /// Shuts down in order: timers, then the recording (the writer closes before the graph
        /// stops), then the graph, the panel hook and the video window, and finally the COM
        /// releases. Start also calls it after a failure, so the interface steps check for null.
        /// Stopping the expiry timer here ends pruning for this instance, and Start does not
        /// restart it.
        /// </summary>
        public void CloseInterfaces()
        {
            AsyncLogWriter.logMessage(this, "CloseInterfaces, cam" + (m_idx + 1) + ", start close interface");

            m_changeCapturePathTimer.Stop();
            m_deleteExpiredRecordTimer.Stop();

            AsyncLogWriter.logMessage(this, "CloseInterfaces, cam" + (m_idx + 1) + ", start stop recording");
            StopRecording();
            AsyncLogWriter.logMessage(this, "CloseInterfaces, cam" + (m_idx + 1) + ", end stop recording");
            if (m_mediaControl != null)
            {
                AsyncLogWriter.logMessage(this, "CloseInterfaces, cam" + (m_idx + 1) + ", start media control");
                int hr = m_mediaControl.StopWhenReady();
                DsError.ThrowExceptionForHR(hr);
                AsyncLogWriter.logMessage(this, "CloseInterfaces, cam" + (m_idx + 1) + ", end media control");
            }

            m_videoPanel.SizeChanged -= m_videoPanel_SizeChanged;
            if (m_videoWindow != null)
            {
                AsyncLogWriter.logMessage(this, "CloseInterfaces, cam" + (m_idx + 1) + ", start video window");
                m_videoWindow.put_Visible(OABool.False);
                m_videoWindow.put_Owner(IntPtr.Zero);
                AsyncLogWriter.logMessage(this, "CloseInterfaces, cam" + (m_idx + 1) + ", end video window");
            }

            if (this.m_rot != null)
            {
                AsyncLogWriter.logMessage(this, "CloseInterfaces, cam" + (m_idx + 1) + ", start rot");
                this.m_rot.Dispose();
                this.m_rot = null;
                AsyncLogWriter.logMessage(this, "CloseInterfaces, cam" + (m_idx + 1) + ", end rot");
            }

            //
            //  After releasing the graph and setting the video window owner 
            //  to zero it is safe to close down
            //
            if (m_mediaControl != null)
                Marshal.ReleaseComObject(m_mediaControl); m_mediaControl = null;
            if (m_videoWindow != null)
                Marshal.ReleaseComObject(m_videoWindow); m_videoWindow = null;
            if (m_graphBuilder != null)
                Marshal.ReleaseComObject(m_graphBuilder); m_graphBuilder = null;
            if (m_captureGraphBuilder != null)
                Marshal.ReleaseComObject(m_captureGraphBuilder); m_captureGraphBuilder = null;
            AsyncLogWriter.logMessage(this, "CloseInterfaces, cam" + (m_idx + 1) + ", end interface");
        }
        /// <summary>
        /// Returns early when the wanted state already holds. Enabling can still do nothing if
        /// StartRecording's guards fail, which leaves GetIsRecording false.
        /// </summary>
        public void EnableRecording( bool isEnable )
        {
            if (GetIsRecording() == isEnable)
            {
                AsyncLogWriter.logMessage(this, "[" + m_idx + "]Skipped EnableRecording=" + isEnable);
                return;
            }
            AsyncLogWriter.logMessage(this, "[" + m_idx + "]EnableRecording=" + isEnable );
            if (isEnable)
            {
                StartRecording();
            }
            else
            {
                StopRecording();
            }
        }
        bool GetIsRecording()
        {
            return m_isRecording;
        }
    }
}
