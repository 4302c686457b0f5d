/*
 * Static helpers for the host environment and for pixel data: folder paths and access rules, admin
 * checks and restarts, and Celsius/Fahrenheit conversion. YUY2 frames become bitmaps by passing
 * YUY2toRGB32's output to CreateBitmapFromBytes. Both steps share the byte layout B, G, R, 255 per
 * pixel, which is how Format32bppRgb lies in memory.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using MelveTix;

namespace GalvoRix
{
    public static class EnvironmentManager
    {
        public static string GetCommonDocumentsPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
        }

        public static void ChangeDirectoryToFullAccessRightToEveryone(string path)
        {
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                DirectorySecurity security = directoryInfo.GetAccessControl();
                // Adds an allow rule next to the existing ones, giving Everyone (the World SID)
                // full control inherited by subfolders and files. Failures, such as lacking the
                // right to change the ACL, are logged with no sender.
                security.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None, AccessControlType.Allow));
                directoryInfo.SetAccessControl(security);
            }
            catch (Exception ex)
            {
                AsyncLogWriter.logCatch(null, ex);
            }
        }

        public static bool GetIsAdmin()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }

        public static void Restart()
        {
            // The new instance is started before this one exits with code 0; nothing waits for the
            // new instance to come up.
            Process.Start(Application.ExecutablePath);
            Environment.Exit(0);
        }

        public static void RestartElevated()
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(Application.ExecutablePath);
                // The runas verb asks Windows to start the copy elevated. If the user declines,
                // Process.Start throws, Exit is skipped and this process keeps running.
                startInfo.Verb = "runas";
                Process.Start(startInfo);
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                AsyncLogWriter.logCatch(null, ex);
            }
        }

        public static double ConvertUnit(bool useCUnit, double celsius)
        {
            // The Fahrenheit path goes through float, so the result carries float precision: 37
            // gives about 98.6.
            return useCUnit ? celsius : ConvertTemperatureUnitFromCtoF((float)celsius);
        }

        public static string GetUnitString(bool useCUnit)
        {
            return useCUnit ? "°C" : "°F";
        }

        public static float ConvertTemperatureUnitFromCtoF(float celsius)
        {
            // 37 * 9 / 5 + 32 = 98.6, and 100 gives 212.
            return celsius * 9f / 5f + 32f;
        }

        public static float ConvertTemperatureUnitFromFtoC(float fahrenheit)
        {
            // The inverse: 212 gives 180 * 5 / 9 = 100.
            return (fahrenheit - 32f) * 5f / 9f;
        }

        public static byte[] YUY2toRGB32(byte[] yuy2, int width, int height)
        {
            byte[] rgb32 = new byte[width * height * 4];
            // YUY2 stores two pixels in four bytes, Y0 U Y1 V, so each step reads 4 input bytes
            // and writes 8 output bytes, and both pixels share one U and V. The loop expects an
            // even pixel count.
            for (int i = 0, j = 0; i < width * height * 2; i += 4, j += 8)
            {
                // Chroma bytes are centered on 128, giving values from -128 to 127.
                int u = yuy2[i + 1] - 128;
                int v = yuy2[i + 3] - 128;
                SetRGB32Pixel(rgb32, j, yuy2[i], u, v);
                SetRGB32Pixel(rgb32, j + 4, yuy2[i + 2], u, v);
            }
            return rgb32;
        }

        private static void SetRGB32Pixel(byte[] rgb32, int pos, int y, int u, int v)
        {
            // The bytes go in the order B, G, R, alpha. Y is used with no offset, so y 128 with u
            // and v at 0 gives gray 128, 128, 128.
            rgb32[pos] = ClampToByte(y + 1.772 * u);
            rgb32[pos + 1] = ClampToByte(y - 0.344 * u - 0.714 * v);
            rgb32[pos + 2] = ClampToByte(y + 1.402 * v);
            rgb32[pos + 3] = 255;
        }

        private static byte ClampToByte(double value)
        {
            // Clamps and then truncates: 306.08 becomes 255, and 99.9 becomes 99.
            return (byte)Math.Max(0, Math.Min(255, value));
        }

        public static Bitmap CreateBitmapFromBytes(byte[] rgb32, int width, int height)
        {
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppRgb);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
            for (int row = 0; row < height; row++)
            {
                // Copies one row at a time to the row start given by Stride, instead of assuming
                // the rows are packed. rgb32 needs width * height * 4 bytes.
                Marshal.Copy(rgb32, row * width * 4, data.Scan0 + row * data.Stride, width * 4);
            }
            bitmap.UnlockBits(data);
            // The caller owns the returned bitmap and is responsible for disposing it.
            return bitmap;
        }
    }
}
