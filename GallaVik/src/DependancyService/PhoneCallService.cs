/*
 * Platform contract that asynchronously starts a phone call to the given number.
 */
using System.Threading.Tasks;

namespace GallaVik.DependancyService
{
    public interface PhoneCallService
    {
        Task PhoneNumberCallAsync(string phone);
    }
}
