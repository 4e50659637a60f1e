using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tier of the reward fund (the "fond" of the sign-up panel). Tier fondIndex opens at best floor
/// fondIndex * 100, the tiers RTRedDotSignUp checks, once the fund is bought
/// (settingData.fondPurchaseState); it can be claimed once (settingData.fondGotState) and gives a
/// random five-star suit (a handheld, an armor and a stone) of equipment level fondIndex + 1, at most
/// 10. The best floor and the claim flags survive rebirth, as the fund's info text says.
/// </summary>
public class RTSingleFond : MonoBehaviour
{
	public int fondIndex;
	public int reqLv;
	public int rewardLv;

	public Text lvText;
	public Text rewardText;
	public Text getText;
	public Button rewardBtn;

	public bool isRewardCanGet = false;

	private void Start()
	{
	}

	public void initFond()
	{
		this.reqLv = this.fondIndex * 100;
		this.rewardLv = Mathf.Min(this.fondIndex + 1, 10);
		this.lvText.text = this.reqLv + "F";
		this.rewardText.text = string.Format(SDGameManager.T("{0}级五星装备随机一套"), this.rewardLv);
		this.getText.text = SDGameManager.T("GotRewards");

		bool isReceived = this.isRewardReceived();
		if (PersistentSingleton<SDDataManager>.Instance.settingData.fondPurchaseState && PersistentSingleton<SDDataManager>.Instance.GetNewBestLevel() >= this.reqLv && !isReceived)
		{
			this.isRewardCanGet = true;
			this.rewardBtn.enabled = true;
		}
		else
		{
			this.isRewardCanGet = false;
			this.rewardBtn.enabled = false;
		}
		if (isReceived)
		{
			this.getText.text = SDGameManager.T("已领取");
		}
	}

	/// <summary>
	/// Needs a free slot in each of the three equipment bags; the tier is marked claimed after the
	/// suit is added.
	/// </summary>
	public void getRewardBtnTapped()
	{
		if (!this.isRewardCanGet)
		{
			return;
		}
		if (PersistentSingleton<SDDataManager>.Instance.checkHandheldUnequipedUpToMaxNum(1) || PersistentSingleton<SDDataManager>.Instance.checkArmorUnequipedUpToMaxNum(1) || PersistentSingleton<SDDataManager>.Instance.checkStoneUnequipedUpToMaxNum(1))
		{
			SLPopoutController.CreatePopoutMessage(SDGameManager.T("Inventory_Full_Buy"), 901, null);
			return;
		}
		this.getSuitItem("handheld");
		this.getSuitItem("armor");
		this.getSuitItem("stone");
		PersistentSingleton<SDDataManager>.Instance.settingData.fondGotState[this.fondIndex] = 1;
		PersistentSingleton<SDDataManager>.Instance.settingData.Set_fondGotState();
		this.initFond();
	}

	private bool isRewardReceived()
	{
		List<int> gotState = PersistentSingleton<SDDataManager>.Instance.settingData.fondGotState;
		return gotState != null && this.fondIndex < gotState.Count && gotState[this.fondIndex] == 1;
	}

	/// <summary>
	/// One random five-star row of the table at rewardLv (never the special handheld 9999), added to
	/// the bag at that level.
	/// </summary>
	private void getSuitItem(string fileName)
	{
		List<Dictionary<string, string>> rows = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV(fileName);
		List<Dictionary<string, string>> pool = new List<Dictionary<string, string>>();
		for (int i = 0; i < rows.Count; i++)
		{
			Dictionary<string, string> row = rows[i];
			if (row["id"] != "9999" && PersistentSingleton<SDDataManager>.Instance.getInteger(row["rarity"]) == 5 && PersistentSingleton<SDDataManager>.Instance.getInteger(row["level"]) == this.rewardLv)
			{
				pool.Add(row);
			}
		}
		if (pool.Count == 0)
		{
			return;
		}
		Dictionary<string, string> item = pool[UnityEngine.Random.Range(0, pool.Count)];
		int id = PersistentSingleton<SDDataManager>.Instance.getInteger(item["id"]);
		if (fileName == "handheld")
		{
			PersistentSingleton<SDDataManager>.Instance.addHandheld(id, this.rewardLv, 0, (int)PersistentSingleton<SDDataManager>.Instance.getHandheldTypeByString(item["type"]), 1);
		}
		else if (fileName == "armor")
		{
			PersistentSingleton<SDDataManager>.Instance.addArmor(id, this.rewardLv, 0, (int)PersistentSingleton<SDDataManager>.Instance.getArmorTypeByString(item["type"]), 1);
		}
		else if (fileName == "stone")
		{
			PersistentSingleton<SDDataManager>.Instance.addStone(id, this.rewardLv, 0, (int)PersistentSingleton<SDDataManager>.Instance.getStoneTypeByString(item["type"]), 1);
		}
		string message = SDGameManager.T("YouGetRewards") + " " + PersistentSingleton<SDDataManager>.Instance.getEquipNameTranslation(item["name"]);
		SLPopoutController.CreatePopoutMessage(message, 901, null);
	}
}
