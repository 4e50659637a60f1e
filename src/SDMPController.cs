using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A battle unit's magic points: skills consume them, potions and regeneration add them, never
/// below 0 or above MaxMp. A unit starts the run with full MP.
/// </summary>
public class SDMPController : MonoBehaviour
{
	public Number CurrentMp = Number.Zero;

	public Number MaxMp = Number.Zero;

	public Text mpText;

	public void initMpController(Number maxMp)
	{
		MaxMp = maxMp < Number.Zero ? Number.Zero : maxMp;
		CurrentMp = MaxMp;
		if (mpText == null)
		{
			GameObject obj = new GameObject("MpText");
			obj.transform.SetParent(transform, false);
			mpText = obj.AddComponent<Text>();
		}
		refreshMpText();
	}

	public void consumeMp(int mp)
	{
		CurrentMp = CurrentMp - mp;
		if (CurrentMp < Number.Zero)
		{
			CurrentMp = Number.Zero;
		}
		refreshMpText();
	}

	public void addMp(Number mp)
	{
		CurrentMp = CurrentMp + mp;
		if (CurrentMp > MaxMp)
		{
			CurrentMp = MaxMp;
		}
		refreshMpText();
	}

	public void refreshMpText()
	{
		mpText.text = "MP " + CurrentMp + "/" + MaxMp;
	}
}
