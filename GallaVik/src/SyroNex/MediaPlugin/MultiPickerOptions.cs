namespace SyroNex.MediaPlugin
{
    /// <summary>
    /// Multi Picker Options for customizing picker
    /// </summary>
    public class MultiPickerOptions
    {

        /// <summary>
        /// Maximum selections to allow
        /// </summary>
        public int MaximumImagesCount { get; set; } = 10;
    }
}
