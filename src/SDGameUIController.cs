using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle scene's UI around the fight: the floor and the coins earned in this run, the auto
/// battle switch, the potion panel, and the bonus chests shown after a boss (closing them lets
/// the battle manager go on). The speed x3 bonus makes the rest of the run play three times as
/// fast; leaving the scene sets the normal speed back.
/// </summary>
public class SDGameUIController : MonoBehaviour
{
	public SDBattleManager battleManager;

	public SDBonus bonusLayer;

	public RTPotionPanel potionPanel;

	public Text levelText;

	public Text coinText;

	public Text autoBattleText;

	private float speed3TimeScale = 3f;

	private bool isBonusLayerShowing;

	private void Start()
	{
		if (!isBonusLayerShowing)
		{
			bonusLayer.gameObject.SetActive(false);
		}
		potionPanel.gameObject.SetActive(false);
		// The run's speed bonus, or the subscribers' speed x3.
		if (PersistentSingleton<SDGameManager>.Instance.isSpeed3ModeEnabled || PersistentSingleton<SDDataManager>.Instance.settingData.isSpeed3ModeEnabled)
		{
			Time.timeScale = speed3TimeScale;
		}
		refreshLevelText();
		refreshCoinText();
		refreshAutoBattleText();
	}

	private void OnDestroy()
	{
		Time.timeScale = 1f;
	}

	public void refreshLevelText()
	{
		levelText.text = PersistentSingleton<SDGameManager>.Instance.currentLevel + "F";
	}

	/// <summary>
	/// The coins gained since the run started.
	/// </summary>
	public void refreshCoinText()
	{
		Number earned = PersistentSingleton<SDDataManager>.Instance.GetCoin() - PersistentSingleton<SDGameManager>.Instance.gameStartGoldNum;
		coinText.text = SDGameManager.T("Coins") + " " + (earned > Number.Zero ? earned : Number.Zero);
	}

	public void refreshAutoBattleText()
	{
		autoBattleText.text = SDGameManager.T("AUTO") + " " + SDGameManager.T(PersistentSingleton<SDDataManager>.Instance.settingData.isAutoBattle ? "ON" : "OFF");
	}

	public void autoBattleBtnTapped()
	{
		GameDataEditor.GDESettingData settingData = PersistentSingleton<SDDataManager>.Instance.settingData;
		settingData.isAutoBattle = !settingData.isAutoBattle;
		refreshAutoBattleText();
		battleManager.checkAutoBattle();
	}

	/// <summary>
	/// Opens the potion panel while a hero waits for the player; the battle pauses until it closes.
	/// </summary>
	public void potionBtnTapped()
	{
		if (!battleManager.isWaitingPlayerAction || PersistentSingleton<SDGameManager>.Instance.isUsingPotion)
		{
			return;
		}
		PersistentSingleton<SDGameManager>.Instance.isGamePaused = true;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(potionPanel.transform);
		potionPanel.initPotionPanel();
	}

	public void showBonusLayer()
	{
		isBonusLayerShowing = true;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(bonusLayer.transform);
		bonusLayer.InitAllBonus();
	}

	/// <summary>
	/// Called by each opened chest; only the first call closes the layer.
	/// </summary>
	public void hideBonusLayer()
	{
		if (!isBonusLayerShowing)
		{
			return;
		}
		isBonusLayerShowing = false;
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(bonusLayer.transform);
		refreshCoinText();
		battleManager.bonusLayerClosed();
	}

	/// <summary>
	/// The speed bonus from a chest: the rest of the run plays at speed x3.
	/// </summary>
	public void enableSpeed3ModeSuccess()
	{
		PersistentSingleton<SDGameManager>.Instance.isSpeed3ModeEnabled = true;
		Time.timeScale = speed3TimeScale;
	}
}
