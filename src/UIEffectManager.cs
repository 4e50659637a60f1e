using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Opens and closes panels: a panel fades and scales in when shown, and fades out and is
/// deactivated when hidden.
/// </summary>
public class UIEffectManager : PersistentSingleton<UIEffectManager>
{
	public float fadeTime = 0.2f;

	// A hide only deactivates the panel if no show came after it.
	private Dictionary<Transform, int> panelShowCount = new Dictionary<Transform, int>();

	public void showAnimFadeIn(Transform panel)
	{
		panelShowCount[panel] = (panelShowCount.ContainsKey(panel) ? panelShowCount[panel] : 0) + 1;
		panel.gameObject.SetActive(true);
		panel.localScale = new Vector3(0.8f, 0.8f, 1f);
		panel.DOScale(Vector3.one, fadeTime).SetEase(Ease.OutBack).SetUpdate(true);
		CanvasGroup group = panel.GetComponent<CanvasGroup>();
		if (group != null)
		{
			group.alpha = 0;
			group.DOFade(1, fadeTime).SetUpdate(true);
		}
	}

	public void hideAnimFadeOut(Transform panel)
	{
		int showCount = panelShowCount.ContainsKey(panel) ? panelShowCount[panel] : 0;
		panel.DOScale(new Vector3(0.8f, 0.8f, 1f), fadeTime).SetUpdate(true).OnComplete(() =>
		{
			int now = panelShowCount.ContainsKey(panel) ? panelShowCount[panel] : 0;
			if (now == showCount)
			{
				panel.gameObject.SetActive(false);
				panel.localScale = Vector3.one;
			}
		});
		CanvasGroup group = panel.GetComponent<CanvasGroup>();
		if (group != null)
		{
			group.DOFade(0, fadeTime).SetUpdate(true);
		}
	}

	/// <summary>
	/// A short pulse on an upgraded item.
	/// </summary>
	public void showUpgradeEffect(Transform item)
	{
		item.localScale = new Vector3(1.2f, 1.2f, 1f);
		item.DOScale(Vector3.one, fadeTime).SetUpdate(true);
	}
}
