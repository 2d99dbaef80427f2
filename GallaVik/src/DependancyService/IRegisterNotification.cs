/*
 * Platform contract that registers or deregisters notifications and resets the badge count.
 */
namespace GallaVik.DependancyService
{
    public interface IRegisterNotification
    {
        void Register();
        void DeRegister();
        void ResetBadge();

    }
}
