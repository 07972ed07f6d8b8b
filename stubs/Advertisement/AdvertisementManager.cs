// Stands in for the ad network (the game's AdvertisementManager): the game is ad-supported on mobile
// platforms while remove-ads is not bought. No ad is ever shown.
using System.Collections;
using UnityEngine;

public class AdvertisementManager
{
	static readonly AdvertisementManager instance = new AdvertisementManager();

	public static AdvertisementManager GetInstance() { return instance; }

	internal static bool IsAdPlatform()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android
			|| Application.platform == RuntimePlatform.WP8Player;
	}

	public bool GameIsCurrentlyAdSupported()
	{
		InAppPurchaseManager store = InAppPurchaseManager.GetInstance();
		return IsAdPlatform() && (store == null || !store.GetRemoveAllAdsPurchased());
	}

	public bool IsShowingAdRightNow() { return false; }

	/// Called on the way into a game; shows nothing.
	public IEnumerator TryToShowAd() { yield break; }
}
