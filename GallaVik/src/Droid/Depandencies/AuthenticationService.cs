/*
 * Wraps the fingerprint plugin for two flows. One is a plain biometric check that returns whether
 * the user authenticated. The other is an enable flow that first confirms a supported sensor, then
 * authenticates and stores the outcome as the biometric preference. Both prompts use the
 * Authentication title with different reason texts from Constant.
 */
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using System;
using System.Threading.Tasks;

namespace GallaVik.Droid.Depandencies
{
    public class AuthenticationService : IAuthenticationService
    {
        public async Task<bool> AuthenticationByBiometric()
        {
            var requestConfig = new AuthenticationRequestConfiguration(Constant.Authentication, Constant.AuthenticateToUseSmile);
            FingerprintAuthenticationResult result = await CrossFingerprint.Current.AuthenticateAsync(requestConfig);
            return result.Authenticated;
        }
        public async Task<string> EnableBiometric()
        {
            bool isBiometricAvailable = false;
            AuthenticationType biometricType = await CrossFingerprint.Current.GetAuthenticationTypeAsync();
            // Face is checked with IsAvailableAsync(true) and fingerprint with false; any other
            // type leaves availability false.
            if (biometricType == AuthenticationType.Face)
            {
                isBiometricAvailable = await CrossFingerprint.Current.IsAvailableAsync(true);
            }
            else if (biometricType == AuthenticationType.Fingerprint)
            {
                isBiometricAvailable = await CrossFingerprint.Current.IsAvailableAsync(false);
            }
            if (!isBiometricAvailable)
            {
                // Returned without prompting, and the stored preference is left unchanged.
                return Constant.BiometricNotAvailable;
            }
            var requestConfig = new AuthenticationRequestConfiguration(Constant.Authentication, Constant.AuthenticateToAccessData);
            FingerprintAuthenticationResult result = await CrossFingerprint.Current.AuthenticateAsync(requestConfig);
            // A failed or cancelled prompt stores false, which turns the preference off even if it
            // was on before.
            if (result.Authenticated)
            {
                GallaVikPreferences.SetBiometricPreference(true);
                return Constant.AuthenticationSucceeded;
            }
            else
            {
                GallaVikPreferences.SetBiometricPreference(false);
                return Constant.AuthenticationFailed;
            }
        }
    }
}
