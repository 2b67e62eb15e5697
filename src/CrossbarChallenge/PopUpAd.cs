using UnityEngine;

namespace CrossbarChallenge
{
	/// <summary>
	/// World Tour interstitial, shown every 20th miss.
	/// </summary>
	public class PopUpAd : MonoBehaviour
	{
		private const string Tag = "world_tour_inter";

		public void PopUp()
		{
			if (Tapdaq.AdManager.IsInterstitialReady(Tag))
			{
				Tapdaq.AdManager.ShowInterstitial(Tag);
			}
			else
			{
				Tapdaq.AdManager.LoadInterstitial(Tag);
			}
		}
	}
}
