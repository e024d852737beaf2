/*
 * Decides whether ads run: it is initialized with the fullscreen and banner models, switched on or
 * off globally, and queried per placement.
 */
using HFramework.Ads.API.Data;

namespace HFramework.Ads.API.Models
{
    public interface IAdsEnabledModel
    {
        bool AreAdsEnabled { get; }
        bool AreRewardedAdsEnabled { get; }
        void Init(IFullscreenAdsModel fullscreenAdsModel, IBannerAdsModel bannerAdsModel);
        void EnableAds(bool isEnabled);
        bool IsAdEnabled(AdPlacement placement);
    }
}
