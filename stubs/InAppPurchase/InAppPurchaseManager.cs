// Stands in for the app store's in-app purchase service (the game's InAppPurchaseManager): remove-ads
// is the one product. The store answers unpaid: nothing is bought, a purchase or a restore does not
// go through. Only a test's own call to SetRemoveAllAdsPurchasedForTest says otherwise.
using UnityEngine;

public class InAppPurchaseManager : MonoBehaviour
{
	static InAppPurchaseManager instance;
	bool removeAllAdsPurchased;

	/// Null until a manager is initialized.
	public static InAppPurchaseManager GetInstance() { return instance; }

	public void Initialize()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// Only where the game shows ads can they be removed by a purchase.
	public bool CouldRemoveAdsThroughPurchase() { return AdvertisementManager.IsAdPlatform(); }

	public bool GetRemoveAllAdsPurchased() { return removeAllAdsPurchased; }

	public void BuyRemoveAllAds() { Debug.Log("In-app purchase: remove ads not bought (the store stand-in sells nothing)"); }

	public void RestorePurchases() { Debug.Log("In-app purchase: nothing to restore"); }

	public void SetRemoveAllAdsPurchasedForTest(bool purchased) { removeAllAdsPurchased = purchased; }
}
