/*
 * Provider-side banner contract: it creates and destroys a banner for a placement and raises
 * events on show (with a float argument), click and hide.
 */
using HFramework.Ads.API.Data;
using UnityEngine.Events;

namespace HFramework.Ads.Implementation.Services
{
    public interface IBannerAdsProviderService : IAdsProviderService
    {
        event UnityAction<float> OnBannerShow;
        event UnityAction OnBannerClick;
        event UnityAction OnBannerHide;
        void CreateBanner(AdPlacement placement);
        void DestroyBanner(AdPlacement placement);
    }
}
