/*
 * Shared constants: the version and product name, date patterns for timestamps and file names, and
 * the folder names for data, recordings, event images and license data.
 */
namespace GalvoRix
{
    class Global
    {
        public const string SOFTWARE_VESION = "1.0.8";
        /// <summary>
        /// The underscore patterns avoid the "/" and ":" that DATE_FORMAT uses, because Windows
        /// file names cannot contain them.
        /// </summary>
        public const string DATE_STRING_FORMAT = "yyyy_MM_dd_HH_mm_ss_fff";
        public const string DATE_STRING_FORMAT_FOR_CAPTURE = "yyyy_MM_dd_HH_mm_ss_fff";
        public const string DATE_FORMAT = "yyyy/MM/dd HH:mm:ss";
        public const string DATE_ONLY_FORMAT_FOR_CAPTURE = "yyyy_MM_dd";
        public const string SOFTWARE_NAME = "GarraRex MS1400T MViewer";
        public const string SOFTWARE_DATA_FOLDER_NAME = "GalvoRix";
        public const string SOFTWARE_RECORDING_FOLDER_NAME = "GarraRexMSMViewer";
        public const string SOFTWARE_RECORD_FOLDER_NAME = "Recording";
        public const string LICENSE_DATA_PATH = @"ixdeVoLicense";
        public const string EVENT_IMAGE_FOLDER_NAME = "EventImage";
    }
}
