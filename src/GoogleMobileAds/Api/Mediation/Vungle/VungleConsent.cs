/*
 * Lists the three consent states a Vungle consent status can take.
 */
namespace GoogleMobileAds.Api.Mediation.Vungle
{
    public enum VungleConsent
    {
        UNKNOWN,
        ACCEPTED,
        DENIED
    }
}
