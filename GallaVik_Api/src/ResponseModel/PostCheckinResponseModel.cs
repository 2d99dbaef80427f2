namespace GallaVik_Api.ResponseModel
{
  /// <summary>
  /// Post Checkin Response 
  /// </summary>
    public class PostCheckinResponseModel
    {
        //get/set to is Update value
        public bool IsUpdated { get; set; }

        //get/set to message value
        public string Message { get; set; }

        //get/set to Error Message value
        public string ErrorMessage { get; set; }
    }
}
