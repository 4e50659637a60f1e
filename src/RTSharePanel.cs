using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The share prompt shown once after the first rebirth: it opens with the rebirth count, which is
/// what the player is invited to share.
/// </summary>
public class RTSharePanel : MonoBehaviour
{
	public Text shareTitleText;
	public Text shareContentText;

	public void showSharePanel()
	{
		shareTitleText.text = SDGameManager.T("Share");
		shareContentText.text = SDGameManager.T("RebornTimes") + PersistentSingleton<SDDataManager>.Instance.GetDimension();
		transform.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(transform);
	}
}
