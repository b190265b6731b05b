/*
 * Declares calls that set Vungle consent with a message version and read back the current status
 * and version.
 */
using GoogleMobileAds.Api.Mediation.Vungle;

namespace GoogleMobileAds.Common.Mediation.Vungle
{
    public interface IVungleClient
    {
        // publics

        void UpdateConsentStatus(VungleConsent consentStatus, string consentMessageVersion);
        VungleConsent GetCurrentConsentStatus();
        string GetCurrentConsentMessageVersion();
    }
}
