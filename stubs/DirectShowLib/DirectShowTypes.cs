// Stand-in for DirectShowLib (the .NET wrapper of Microsoft DirectShow): the COM interfaces,
// classes, GUIDs, structures and helpers that GalvoRix uses, and nothing more.
// The objects behind them are in FilterGraph.cs and GarraRexCamera.cs.
using System;
using System.Runtime.InteropServices;

namespace DirectShowLib
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    public static class PinCategory
    {
        public static readonly Guid Capture = new Guid("fb6c4281-0353-11d1-905f-0000c0cc16ba");
        public static readonly Guid Preview = new Guid("fb6c4282-0353-11d1-905f-0000c0cc16ba");
    }

    public static class MediaType
    {
        public static readonly Guid Video = new Guid("73646976-0000-0010-8000-00AA00389B71");
    }

    public static class MediaSubType
    {
        public static readonly Guid YUY2 = new Guid("32595559-0000-0010-8000-00AA00389B71");
    }

    public static class FormatType
    {
        public static readonly Guid VideoInfo = new Guid("05589f80-c356-11ce-bf01-00aa0055595a");
    }

    public enum WindowStyle
    {
        Child = 0x40000000
    }

    public enum OABool
    {
        False = 0,
        True = -1
    }

    // A Guid passed by pointer through a COM call (Mono passes a plain Guid marked LPStruct wrongly).
    [StructLayout(LayoutKind.Sequential)]
    public class DsGuid
    {
        private Guid m_guid;

        public DsGuid(Guid guid)
        {
            m_guid = guid;
        }

        public static implicit operator DsGuid(Guid guid)
        {
            return new DsGuid(guid);
        }
    }

    /// <summary>
    /// This holds only four of AM_MEDIA_TYPE's fields, while DirectShowLib's AMMediaType also has
    /// the sample flags and size, the IUnknown pointer and the format size, so the two layouts
    /// differ.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class AMMediaType
    {
        public Guid majorType;
        public Guid subType;
        public Guid formatType;
        public IntPtr formatPtr;
    }

    /// <summary>
    /// Only Width and Height are here, whereas DirectShowLib's BitmapInfoHeader starts with Size
    /// and carries all the BITMAPINFOHEADER fields, so Width sits at a different offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BitmapInfoHeader
    {
        public int Width;
        public int Height;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class VideoInfoHeader
    {
        public BitmapInfoHeader BmiHeader;
    }

    public static class DsUtils
    {
        /// <summary>
        /// A null argument throws here, while DirectShowLib's version ignores null; DirectShowLib
        /// also releases unkPtr and resets the format size.
        /// </summary>
        public static void FreeAMMediaType(AMMediaType mediaType)
        {
            if (mediaType.formatPtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(mediaType.formatPtr);
                mediaType.formatPtr = IntPtr.Zero;
            }
        }
    }

    public static class DsError
    {
        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0)
            {
                Marshal.ThrowExceptionForHR(hr);
            }
        }
    }

    // Registration in the running object table; GalvoRix never registers, it only disposes.
    public class DsROTEntry : IDisposable
    {
        /// <summary>
        /// This does nothing here, whereas DirectShowLib's DsROTEntry.Dispose revokes the
        /// running-object-table registration made by its constructor.
        /// </summary>
        public void Dispose()
        {
        }
    }

    [ComImport, Guid("56a86895-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBaseFilter
    {
    }

    [ComImport, Guid("56a868a9-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGraphBuilder
    {
    }

    [ComImport, Guid("36b73882-c2c8-11cf-8b46-00805f6cef60"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFilterGraph2
    {
        [PreserveSig]
        int AddFilter([In] IBaseFilter pFilter, [In, MarshalAs(UnmanagedType.LPWStr)] string pName);
    }

    [ComImport, Guid("93E5A4E0-2D50-11d2-ABFA-00A0C9C6E38D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICaptureGraphBuilder2
    {
        [PreserveSig]
        int SetFiltergraph([In] IGraphBuilder pfg);

        [PreserveSig]
        int FindInterface([In, MarshalAs(UnmanagedType.LPStruct)] DsGuid pCategory, [In, MarshalAs(UnmanagedType.LPStruct)] DsGuid pType, [In] IBaseFilter pf, [In, MarshalAs(UnmanagedType.LPStruct)] DsGuid riid, [Out, MarshalAs(UnmanagedType.IUnknown)] out object ppint);

        [PreserveSig]
        int RenderStream([In, MarshalAs(UnmanagedType.LPStruct)] DsGuid PinCategory, [In, MarshalAs(UnmanagedType.LPStruct)] DsGuid MediaType, [In, MarshalAs(UnmanagedType.IUnknown)] object pSource, [In] IBaseFilter pfCompressor, [In] IBaseFilter pfRenderer);
    }

    [ComImport, Guid("56a8689a-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMediaSample
    {
    }

    [ComImport, Guid("0579154A-2B53-4994-B0D0-E773148EFF85"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISampleGrabberCB
    {
        [PreserveSig]
        int SampleCB(double SampleTime, IMediaSample pSample);

        [PreserveSig]
        int BufferCB(double SampleTime, IntPtr pBuffer, int BufferLen);
    }

    [ComImport, Guid("6B652FFF-11FE-4fce-92AD-0266B5D7C78F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISampleGrabber
    {
        [PreserveSig]
        int SetMediaType([In, MarshalAs(UnmanagedType.LPStruct)] AMMediaType pmt);

        [PreserveSig]
        int GetConnectedMediaType(AMMediaType pmt);

        [PreserveSig]
        int SetCallback(ISampleGrabberCB pCallback, int WhichMethodToCallback);
    }

    [ComImport, Guid("56a868b1-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMediaControl
    {
        [PreserveSig]
        int Run();

        [PreserveSig]
        int StopWhenReady();
    }

    [ComImport, Guid("56a868b4-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVideoWindow
    {
        [PreserveSig]
        int put_WindowStyle(WindowStyle windowStyle);

        [PreserveSig]
        int put_Visible(OABool visible);

        [PreserveSig]
        int put_Owner(IntPtr owner);

        [PreserveSig]
        int SetWindowPosition(int left, int top, int width, int height);
    }

    [ComImport, Guid("C6E13340-30AC-11d0-A18C-00A0C9118956"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAMStreamConfig
    {
        [PreserveSig]
        int SetFormat([In, MarshalAs(UnmanagedType.LPStruct)] AMMediaType pmt);

        [PreserveSig]
        int GetFormat([Out] out AMMediaType pmt);
    }

    // The COM classes. "new X()" asks ExtensibleClassFactory for the object (see ComObjects in FilterGraph.cs).
    [ComImport, Guid("e436ebb3-524f-11ce-9f53-0020af0ba770")]
    public class FilterGraph
    {
    }

    [ComImport, Guid("BF87B6E1-8C27-11d0-B3F0-00AA003761C5")]
    public class CaptureGraphBuilder2
    {
    }

    [ComImport, Guid("C1F400A0-3F08-11d3-9F0B-006008039E37")]
    public class SampleGrabber
    {
    }
}
