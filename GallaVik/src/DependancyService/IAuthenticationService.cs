using System.Threading.Tasks;

namespace GallaVik.DependancyService
{
    /// <summary>
    /// Platform biometric contract. Setup problems come back as text, and authentication returns
    /// only pass or fail.
    /// </summary>
    public interface IAuthenticationService {
        /// <summary>
        /// Check availability and enable Biometric Authentication in if it's avaiable.
        /// </summary>
        /// <returns>Any information/error if availavility is not found or error on enabling the feature.</returns>
        Task<string> EnableBiometric();

        /// <summary>
        /// Perform Biometric Authentication.
        /// </summary>
        /// <returns>State of the authentication.</returns>
        Task<bool> AuthenticationByBiometric();
    }
}
