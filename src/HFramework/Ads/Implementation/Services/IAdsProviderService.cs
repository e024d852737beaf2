/*
 * Base contract for an ad provider: an identifier plus a consent setter.
 */
namespace HFramework.Ads.Implementation.Services
{
    public interface IAdsProviderService
    {
        string ProviderID { get; }
        void SetConsent(bool consent);
    }
}
