using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rebirth info panel: the elf stones held, the rebirth count, how many relics are owned and
/// the percentage bonuses the relics give every knight (the ones addRelicEffect applies) and the
/// gold bonus.
/// </summary>
public class RTElfInfoPanel : MonoBehaviour
{
	public Text elfStoneNumText;
	public Text rebornTimesText;
	public Text relicNumText;
	public Text relicEffectText;

	public void initElfInfoPanel()
	{
		SDDataManager dataManager = PersistentSingleton<SDDataManager>.Instance;
		elfStoneNumText.text = string.Empty + dataManager.getElfStoneNum();
		rebornTimesText.text = SDGameManager.T("RebornTimes") + dataManager.GetDimension();
		relicNumText.text = dataManager.getRelicsOwned().Count + "/" + dataManager.getRelics().Count;

		string str = string.Empty;
		str += SDGameManager.T("RELIC_HP_PERC") + "+" + dataManager.getHpPerc() + "%\n";
		str += SDGameManager.T("RELIC_STR_PERC") + "+" + dataManager.getStrPerc() + "%\n";
		str += SDGameManager.T("RELIC_MP_PERC") + "+" + dataManager.getMpPerc() + "%\n";
		str += SDGameManager.T("RELIC_MGDMG_PERC") + "+" + dataManager.getMgDmgPerc() + "%\n";
		str += SDGameManager.T("RELIC_GOLD_PERC") + "+" + dataManager.getGoldPerc() + "%";
		relicEffectText.text = str;
	}
}
