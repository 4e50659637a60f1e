using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The run's result screen: the floor reached, the coins earned since the run started (which an
/// ad can double once) and what dropped. A mountain run also brings one permanent potion for every
/// ten floors passed, granted here. The home button goes back to the home scene.
/// </summary>
public class SDGameSuccess : MonoBehaviour
{
	public Text levelText;

	public Text coinText;

	public Text dropText;

	public Transform doubleCoinBtn;

	private Number earnedCoin = Number.Zero;

	private bool isCoinDoubled;

	public void initGameSuccess()
	{
		SDGameManager gm = PersistentSingleton<SDGameManager>.Instance;
		SDDataManager dm = PersistentSingleton<SDDataManager>.Instance;
		earnedCoin = dm.GetCoin() - gm.gameStartGoldNum;
		if (earnedCoin < Number.Zero)
		{
			earnedCoin = Number.Zero;
		}
		isCoinDoubled = false;
		levelText.text = gm.currentLevel + "F";
		refreshCoinText();
		doubleCoinBtn.gameObject.SetActive(earnedCoin > Number.Zero);

		List<string> drops = new List<string>();
		for (int i = 0; i < gm.dropMaterials.Length; i++)
		{
			if (gm.dropMaterials[i] > 0)
			{
				// Drop slot i is material 10001 + i.
				drops.Add(dm.getMaterialNameById(10001 + i) + " X" + gm.dropMaterials[i]);
			}
		}
		if (gm.gameType == SDConstants.GameType.Mountain)
		{
			// One potion per ten floors: reaching floor 35 gives 3.
			int num = (gm.currentLevel - 1) / 10;
			for (int i = 0; i < num; i++)
			{
				int potionId = getMountainDropPotionId();
				dm.addPotion(potionId, false, 1);
				drops.Add(dm.getPotionNameById(potionId) + " X1");
			}
		}
		dropText.text = string.Join("\n", drops.ToArray());
	}

	/// <summary>
	/// The permanent potions 10078 to 10089, drawn with the weights 5, 3, 1 repeated, as the bag's
	/// mountain drop (RTPageController.getMountainDropItemId) draws them.
	/// </summary>
	private int getMountainDropPotionId()
	{
		int[] weights = new int[] { 5, 3, 1 };
		List<int> ids = new List<int>();
		for (int i = 0; i < 12; i++)
		{
			for (int j = 0; j < weights[i % 3]; j++)
			{
				ids.Add(10078 + i);
			}
		}
		return ids[Random.Range(0, ids.Count)];
	}

	/// <summary>
	/// The double-coin ad's reward: the run's coins are paid once more.
	/// </summary>
	public void doubleCoin()
	{
		if (isCoinDoubled || earnedCoin <= Number.Zero)
		{
			return;
		}
		isCoinDoubled = true;
		PersistentSingleton<SDDataManager>.Instance.AddCoin(earnedCoin);
		earnedCoin = earnedCoin * 2;
		refreshCoinText();
		doubleCoinBtn.gameObject.SetActive(false);
	}

	private void refreshCoinText()
	{
		coinText.text = SDGameManager.T("Coins") + " " + earnedCoin;
	}

	public void homeBtnTapped()
	{
		SLLoadingSceneController.loadingScenePreAnimationName = string.Empty;
		SLLoadingSceneController.LoadScene("HomeScene");
		PersistentSingleton<SDGameManager>.Instance.isShowInteAds = true;
	}
}
