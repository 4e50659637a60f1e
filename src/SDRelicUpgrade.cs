using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The relic panel of the home screen: shows the elf stones held, how many of the relics (the
/// playerData.relics records, ids 10001.. of relic.csv) are owned, and the permanent percentage
/// bonuses the relics give (hp, strength, mp, magic damage and gold, the values
/// SDBasicProperty.addRelicEffect and the store's coin exchange apply).
/// </summary>
public class SDRelicUpgrade : MonoBehaviour
{
	public Text elfStoneNumText;
	public Text relicNumText;
	public Text hpPercText;
	public Text strPercText;
	public Text mpPercText;
	public Text mgDmgPercText;
	public Text goldPercText;

	private void Start()
	{
	}

	public void initRelicUpgradePanel()
	{
		this.elfStoneNumText.text = string.Empty + PersistentSingleton<SDDataManager>.Instance.getElfStoneNum();
		List<GDERelicData> relics = PersistentSingleton<SDDataManager>.Instance.getRelics();
		int allNum = relics == null ? 0 : relics.Count;
		int ownedNum = relics == null ? 0 : PersistentSingleton<SDDataManager>.Instance.getRelicsOwned().Count;
		this.relicNumText.text = ownedNum + "/" + allNum;
		this.hpPercText.text = "+" + PersistentSingleton<SDDataManager>.Instance.getHpPerc() + "%";
		this.strPercText.text = "+" + PersistentSingleton<SDDataManager>.Instance.getStrPerc() + "%";
		this.mpPercText.text = "+" + PersistentSingleton<SDDataManager>.Instance.getMpPerc() + "%";
		this.mgDmgPercText.text = "+" + PersistentSingleton<SDDataManager>.Instance.getMgDmgPerc() + "%";
		this.goldPercText.text = "+" + PersistentSingleton<SDDataManager>.Instance.getGoldPerc() + "%";
	}

	public void closeBtnTapped()
	{
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(base.transform);
	}
}
