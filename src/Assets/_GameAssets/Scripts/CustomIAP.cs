using UnityEngine;

// buys and restores through the store; a bought or restored remove_ads product removes the ads
public class CustomIAP : MonoBehaviour {

	public void Purchase(string productId) {
		if (AppStore.Purchase (productId))
			OnProductBought (productId);
	}

	public void Restore() {
		foreach (string productId in AppStore.Restore ())
			OnProductBought (productId);
	}

	private void OnProductBought(string productId) {
		if (productId.EndsWith ("remove_ads"))
			GetComponent<GameScript> ().RemoveAds ();
	}

}
