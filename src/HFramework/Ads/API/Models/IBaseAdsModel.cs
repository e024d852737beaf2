/*
 * Members common to ad models: passing user consent and resetting callbacks.
 */
namespace HFramework.Ads.API.Models
{
    public interface IBaseAdsModel
    {
        void SetConsent(bool consent);
        void ResetCallbacks();
    }
}
