/*
 * Banner ad model that adds create and destroy calls to the shared consent and callback-reset
 * members.
 */
namespace HFramework.Ads.API.Models
{
    public interface IBannerAdsModel : IBaseAdsModel
    {
        void CreateBanner();
        void DestroyBanner();
    }
}
