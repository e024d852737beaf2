/*
 * Fullscreen ad model that checks readiness and tries to show an ad per placement, reports
 * completion through a signal, and exposes a provider identifier.
 */
using HFramework.Ads.API.Data;
using HFramework.Ads.API.Signals;

namespace HFramework.Ads.API.Models
{
    public interface IFullscreenAdsModel : IBaseAdsModel
    {
        OnAdCompleteSignal OnAdComplete { get; }
        bool IsAdReady(AdPlacement placement);
        bool TryShowAd(AdPlacement placement);
        string GetProviderId();
    }
}
