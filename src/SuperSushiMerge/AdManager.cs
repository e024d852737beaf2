/*
 * Shows rewarded ads through a static instance: ShowAd stores the caller's callback, then shows
 * the HApi reward ad when HApi.Utils exists or the placeholder ad otherwise, and SetAdState hands
 * the result to that callback.
 */
using HFramework.API;
using UnityEngine;

namespace SuperSushiMerge
{
	public class AdManager : MonoBehaviour
	{
		public delegate void OnAdFinished (bool success);
		private static AdManager instance;
		private OnAdFinished onAdFinishedFunction = null;

		public PlaceholderAd ad;
		public static AdManager GetInstance ()
		{
			return instance;
		}

		private void Awake ()
		{
			instance = this;
			this.gameObject.SetActive (false);
		}

		public void ShowAd (OnAdFinished onAdFinishedDelegate)
		{
			onAdFinishedFunction = onAdFinishedDelegate;

			if (HApi.Utils != null)
			{
				HApi.Utils.ShowCustomRewardAd (OnRewardAdCompleted); 
			}
			else
			{
				ad.Show ();
			}
		}

		public void SetAdState (bool success)
		{
			// The callback fires at most once because it is cleared afterwards, so a later
			// SetAdState without a new ShowAd reports nothing.
			if (onAdFinishedFunction != null) {
				onAdFinishedFunction (success);
			}

			onAdFinishedFunction = null;

			ad.gameObject.SetActive (false);
		}

		public bool IsAdAvailable ()
		{
			return (HApi.Utils == null || HApi.Utils.IsCustomRewardAdReady ());
		}

		private void OnRewardAdCompleted (bool result)
		{

			SetAdState (result);

			Debug.Log ("Ad finished with a following result " + result);
		}
	}
}
