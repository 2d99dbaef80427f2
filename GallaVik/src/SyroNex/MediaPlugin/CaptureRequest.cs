namespace SyroNex.MediaPlugin
{
    /// <summary>
    /// Capture Request
    /// </summary>
    public class CaptureRequest : MediaRequest
    {
        /// <summary>
        /// Capture Request
        /// </summary>
        public CaptureRequest()
        {
        }

        /// <summary>
        /// Which camera to open; if left unset it holds the enum's default value.
        /// </summary>
        public CameraDevice DefaultCamera { get; set; }

        /// <summary>
        /// Directory to save
        /// </summary>
        public string DesiredDirectory { get; set; }

        /// <summary>
        /// File Name to save
        /// </summary>
        public string DesiredName { get; set; }
    }
}
