using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coin and gem bar on the panels. It shows the player's coins and gems from SDDataManager,
/// refreshes when SDDataManager posts CoinsNumberChanged or GemsNumberChanged (NotificationCenter
/// calls the method of that name), and its purchase button opens the channel's purchase store.
/// </summary>
public class SLPlayerInfoController : MonoBehaviour
{
	public Text coinText;
	public Text gemText;

	void Start()
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "CoinsNumberChanged");
		NotificationCenter.DefaultCenter.AddObserver(this, "GemsNumberChanged");
		CoinsNumberChanged();
		GemsNumberChanged();
	}

	public void CoinsNumberChanged()
	{
		coinText.text = string.Empty + PersistentSingleton<SDDataManager>.Instance.GetCoin();
	}

	public void GemsNumberChanged()
	{
		gemText.text = string.Empty + PersistentSingleton<SDDataManager>.Instance.GetGem();
	}

	public void inPurchaseStoreBtnTapped()
	{
		PersistentSingleton<SDGameManager>.Instance.goToStore(this);
	}
}
