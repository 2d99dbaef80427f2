using System;

namespace SyroNex.MediaPlugin
{
    /// <summary>
    /// Video Pick Request
    /// </summary>
    public class VideoPickRequest : PickRequest
    {
        /// <summary>
        /// Video Pick Request
        /// </summary>
        public VideoPickRequest()
        {
            // Defaults are high quality and a ten-minute length; DesiredSize stays 0 unless a
            // caller sets it.
            DesiredQuality = VideoQuality.High;

            DesiredLength = TimeSpan.FromMinutes(10);
        }

        public TimeSpan DesiredLength { get; set; }

        /// <summary>
        /// Desired Quality of the Video
        /// </summary>
        public VideoQuality DesiredQuality { get; set; }

        /// <summary>
        /// Desired Size
        /// </summary>
        public long DesiredSize { get; set; }
    }
}
