using UnityEngine;

/// <summary>
/// Shared sprite tables (frames by rarity, career icons, status icons) and the common effects,
/// played by copying an effect object to a position for a moment.
/// </summary>
public class SLEffectManager : PersistentSingleton<SLEffectManager>
{
	public Sprite[] equipFrameSps;
	public Sprite[] storeItemBgSps;
	public Sprite[] rarityFrameSps;
	public Sprite[] rarityBigFrameSps;
	public Sprite[] careerIconSps;
	public Sprite[] careerRareTagSps;
	public Sprite[] heroDetailFrameSps;
	public Sprite[] heroStatusSps;

	public GameObject commonEffectRevive;
	public GameObject commonEffectLocalBlock;
	public GameObject commonEffectLocalAddMp;
	public GameObject commonEffectLocalHeal;

	public float effectTime = 1f;

	public void playCommonEffectRevive(Vector3 pos)
	{
		playEffect(commonEffectRevive, pos);
	}

	public void playCommonEffectLocalBlock(Vector3 pos)
	{
		playEffect(commonEffectLocalBlock, pos);
	}

	public void playCommonEffectLocalAddMp(Vector3 pos)
	{
		playEffect(commonEffectLocalAddMp, pos);
	}

	public void playCommonEffectLocalHeal(Vector3 pos)
	{
		playEffect(commonEffectLocalHeal, pos);
	}

	private void playEffect(GameObject effect, Vector3 pos)
	{
		GameObject obj = Instantiate(effect);
		obj.transform.position = pos;
		obj.SetActive(true);
		Destroy(obj, effectTime);
	}
}
