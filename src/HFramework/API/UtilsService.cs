using System;
using System.IO;
using HFramework.Ads.API.Data;
using HFramework.Ads.Implementation.Services;
using HFramework.Analytics;
using HFramework.Config;
using UnityEngine;
using UnityEngine.Events;

namespace HFramework.API
{
    /// <summary>
    /// Configs from their data files, rewarded ads through the fullscreen provider and analytics
    /// events.
    /// </summary>
    public class UtilsService
    {
        public static readonly string ConfigsFolder = Path.Combine(AppContext.BaseDirectory, "Configs");

        private readonly IFullscreenAdsProviderService adsProvider;
        private readonly IAnalyticsService analyticsService;
        private UnityAction<bool> rewardAdCallback;

        public UtilsService(IFullscreenAdsProviderService adsProvider, IAnalyticsService analyticsService)
        {
            this.adsProvider = adsProvider;
            this.analyticsService = analyticsService;
            adsProvider.OnAdComplete += OnAdComplete;
        }

        public T GetConfig<T>() where T : AbstractConfig, new()
        {
            return LoadConfig<T>();
        }

        /// <summary>
        /// Reads Configs/[type name].json beside the program.
        /// </summary>
        public static T LoadConfig<T>() where T : AbstractConfig, new()
        {
            T config = ScriptableObject.CreateInstance<T>();
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(ConfigsFolder, typeof(T).Name + ".json")), config);
            return config;
        }

        public bool IsCustomRewardAdReady()
        {
            return adsProvider.IsAdReady(AdPlacement.Custom);
        }

        /// <summary>
        /// The callback gets true only when the ad was watched to the end.
        /// </summary>
        public void ShowCustomRewardAd(UnityAction<bool> callback)
        {
            rewardAdCallback = callback;
            if (!adsProvider.TryShowAd(AdPlacement.Custom))
            {
                CompleteRewardAd(false);
            }
        }

        private void OnAdComplete(AdResultData result)
        {
            if (result.Placement == AdPlacement.Custom)
            {
                CompleteRewardAd(result.Result == AdResult.Finished);
            }
        }

        private void CompleteRewardAd(bool finished)
        {
            UnityAction<bool> callback = rewardAdCallback;
            rewardAdCallback = null;
            callback?.Invoke(finished);
        }

        public void SendAnalyticsEvent(string name, params AnalyticsParamData[] parameters)
        {
            analyticsService.LogEvent(new AnalyticsEvent(name, parameters));
        }
    }
}
