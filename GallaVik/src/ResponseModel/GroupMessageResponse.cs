/*
 * A list of group messages returned together with a base url.
 */
namespace GallaVik.ResponseModel;

public class GroupMessageResponse
{
    public List<GroupMessage> Messages { get; set; }

    public string BaseUrl { get; set; }

}
