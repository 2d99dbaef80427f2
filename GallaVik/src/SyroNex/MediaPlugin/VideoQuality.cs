namespace SyroNex.MediaPlugin
{
    /// <summary>
    ///     Available VideoQuality which should apply to a picked file.
    /// </summary>
    public enum VideoQuality
    {
        /// <summary>
        /// Values follow declaration order: Low 0, Medium 1, High 2.
        /// </summary>
        Low,
        Medium,
        High,
    }
}
