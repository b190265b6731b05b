/*
 * Declares calls to initialize AppLovin and pass consent and age-restriction flags.
 */
namespace GoogleMobileAds.Common.Mediation.AppLovin
{
    public interface IAppLovinClient
    {
        // publics

        void Initialize();
        void SetHasUserConsent(bool hasUserConsent);
        void SetIsAgeRestrictedUser(bool isAgeRestrictedUser);
    }
}
