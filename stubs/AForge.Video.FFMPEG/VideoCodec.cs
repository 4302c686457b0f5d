// Stands in for AForge.Video.FFMPEG.VideoCodec (AForge.NET): the codec a VideoFileWriter encodes with.
namespace AForge.Video.FFMPEG
{
    public enum VideoCodec
    {
        MPEG4
    }
}
