using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slot of the hero gallery. itemId is one of the five rare heroes 10000001..10000005, or 0
/// for a slot with no hero. InitHero shows the hero's name and career, and the lock while the
/// player does not own it (playerData.rareKnight1Owned..rareKnight5Owned).
/// </summary>
public class RTSingleIllustration : MonoBehaviour
{
	public int itemId;
	public Text nameText;
	public Text careerText;
	public Image careerImg;
	public Transform lockImg;

	public void InitHero()
	{
		if (itemId == 0)
		{
			nameText.text = string.Empty;
			careerText.text = string.Empty;
			careerImg.sprite = Resources.Load<Sprite>("Sprites/empty");
			PersistentSingleton<SDDataManager>.Instance.addRareKnightTag(careerImg, 0, 1f);
			lockImg.gameObject.SetActive(true);
			return;
		}

		SDDataManager.ROHeroData heroRO = PersistentSingleton<SDDataManager>.Instance.GetHeroDataByID(itemId, 0);
		int career = PersistentSingleton<SDDataManager>.Instance.getHeroCareerById(itemId);
		nameText.text = SDGameManager.T(heroRO.name);
		careerText.text = PersistentSingleton<SDDataManager>.Instance.getCareerStr(career);
		careerImg.sprite = PersistentSingleton<SLEffectManager>.Instance.careerIconSps[career];
		PersistentSingleton<SDDataManager>.Instance.addRareKnightTag(careerImg, itemId, 1f);
		lockImg.gameObject.SetActive(!isOwned());
	}

	// Ids 10000001..10000005 pair with rareKnight1Owned..rareKnight5Owned.
	private bool isOwned()
	{
		GameDataEditor.GDEPlayerData playerData = PersistentSingleton<SDDataManager>.Instance.playerData;
		switch (itemId)
		{
			case 10000001:
				return playerData.rareKnight1Owned;
			case 10000002:
				return playerData.rareKnight2Owned;
			case 10000003:
				return playerData.rareKnight3Owned;
			case 10000004:
				return playerData.rareKnight4Owned;
			case 10000005:
				return playerData.rareKnight5Owned;
		}
		return false;
	}
}
