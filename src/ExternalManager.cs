using UnityEngine;

/// <summary>
/// Store services of the purchase panel beyond buying. RestoreTransaction asks the store to restore
/// the player's earlier non-consumable purchases (the VIP subscription), whose delivery would come
/// back through ShopListener.PaySuccess. No billing service can be had here, so the store holds no
/// purchase to restore and nothing is delivered; the panel's loading overlay closes on its own timer.
/// </summary>
public class ExternalManager : MonoBehaviour
{
	private void Start()
	{
	}

	public void RestoreTransaction()
	{
		Debug.Log("ExternalManager RestoreTransaction: the store has no purchase to restore");
	}
}
