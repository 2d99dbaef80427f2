/*
 * Enumerations that choose the kind of logged-in user, which message page to show, and which kind
 * of image is involved.
 */
namespace GallaVik.Helpers
{
    public enum LoginType
    {
        ResidentUser = 1,
        FamilyUser = 2
    }
    public enum MessagePageName
    {
        Message = 0,
        SmileRecidentDirectory = 1,
        SmileStaffDirectory = 2
    }

    public enum ImageType
    {
        MemorableMoment = 0,
        SmileGallary = 1,
        MessageImage = 2
    }
}
