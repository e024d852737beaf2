/*
 * Provider-side fullscreen contract: a readiness check and a show attempt per placement, plus an
 * event that carries the result data when an ad completes.
 */
using HFramework.Ads.API.Data;
using UnityEngine.Events;

namespace HFramework.Ads.Implementation.Services
{
    public interface IFullscreenAdsProviderService : IAdsProviderService
    {
        event UnityAction<AdResultData> OnAdComplete;
        bool IsAdReady(AdPlacement placement);
        bool TryShowAd(AdPlacement placement);

    }
}
