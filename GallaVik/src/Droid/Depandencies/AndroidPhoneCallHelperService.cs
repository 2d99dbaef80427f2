/*
 * Opens the system dialer prefilled with the given number when the device supports it, and
 * otherwise does nothing.
 */
using Microsoft.Maui.ApplicationModel.Communication;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using System.Threading.Tasks;

namespace GallaVik.Droid.Depandencies
{
    public class AndroidPhoneCallHelperService:PhoneCallService
    {
        public async Task PhoneNumberCallAsync(string phone)
        {
            if (PhoneDialer.IsSupported)
                PhoneDialer.Default.Open(phone);
        }

    }
}
