// Stand-in for the rewarded-ads network (not a real ad service): always ready; each show prints
// a line and completes as watched to the end.
using System;
using HFramework.Ads.API.Data;
using UnityEngine.Events;

namespace HFramework.Ads.Implementation.Services
{
    public class AlwaysReadyAdsProvider : IFullscreenAdsProviderService
    {
        public event UnityAction<AdResultData> OnAdComplete;

        public string ProviderID => "stand-in";

        public int AdsShown { get; private set; }

        public void SetConsent(bool consent) { }

        public bool IsAdReady(AdPlacement placement) => true;

        public bool TryShowAd(AdPlacement placement)
        {
            AdsShown++;
            Console.WriteLine("ad: rewarded ad shown at " + placement + ", watched to the end");
            OnAdComplete?.Invoke(new AdResultData(placement, AdResult.Finished));
            return true;
        }
    }
}
