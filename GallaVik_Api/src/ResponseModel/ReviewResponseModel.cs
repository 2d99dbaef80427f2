namespace GallaVik_Api.ResponseModel
{
  /// <summary>
  /// Review Response Model 
  /// </summary>
    public class ReviewResponseModel
    {

        /// <summary>
        /// Both values are plain strings, and ReviewLink is not checked for form here.
        /// </summary>
        public string ReviewLink { get; set; }
        public string Status { get; set; }
    }
}
