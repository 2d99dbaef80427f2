namespace GallaVik_Api.ResponseModel
{
  /// <summary>
  /// Message Preference Model
  /// </summary>
    public class MessagePreference
    {
        /// <summary>
        ///  get/set the Key
        /// </summary>
        public int Key { get; set; }
        /// <summary>
        ///  get/set the Value
        /// </summary>
        public string Value { get; set; }
    }
}
