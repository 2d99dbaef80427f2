namespace GallaVik_Api.ResponseModel
{
  /// <summary>
  /// Post Gallary Response Model
  /// </summary>
    public class PostGallaryResponseModel
    {

        /// <summary>
        /// Status is free text, not a flag; nothing here sets either value.
        /// </summary>
        public string Status { get; set; }
        public string Message { get; set; }
    }
}
