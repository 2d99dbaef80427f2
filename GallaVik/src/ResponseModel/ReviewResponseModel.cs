/*
 * Review reply: a review link and a status string.
 */
namespace GallaVik.ResponseModel
{
    public class ReviewResponseModel
    {
        public string ReviewLink { get; set; }
        public string Status { get; set; }
    }
}
