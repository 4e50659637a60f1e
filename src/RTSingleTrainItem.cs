/*
 * Drives one slot in a training list: InitKnight fills it from an owned hero found by hashcode,
 * and initEmpty shows a blank slot with an add button. InitKnight reads the target star and level
 * from trainPanel, so that reference must be set before it runs. The remove button passes the
 * stored hashcode to the RTTrainPageController above this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class RTSingleTrainItem : MonoBehaviour {

	public CharacterModelController itemImg;
	public Image frameImg;
	public Image careerImg;
	public Transform addBtn;
	public Transform removeBtn;
	public Text levelText;
	public Text nameText;

	public int itemId;
	public int itemHashcode;
    public int itemLevel;
    public Number itemExp = Number.Zero;
    public Number itemTrainExp = Number.Zero;
    public RTTrainPanel trainPanel;

	void Start () {
		
	}

	/// <summary>
	/// Shows the remove button, loads the hero's stored exp, derives its level from that exp, and
	/// computes the exp this hero gives when used for training.
	/// </summary>
	public void InitKnight(int heroHashcode){
		removeBtn.gameObject.SetActive (true);
		addBtn.gameObject.SetActive (false);
		GameDataEditor.GDEHeroData ownedHero = PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByHashcode (heroHashcode);
		itemId = ownedHero.id;
		itemHashcode = ownedHero.hashCode;
		itemExp = new Number(ownedHero.n_exp);

		SDDataManager.ROHeroData heroData = PersistentSingleton<SDDataManager>.Instance.GetHeroDataByID (ownedHero.id,ownedHero.starNumUpgradeTimes);
		int targetKnightStarNum = trainPanel.trainKnightStarNum;
		int targetKnightLevel = trainPanel.trainKnightLevel;
		int level = PersistentSingleton<SDDataManager>.Instance.getLevelByExp(new Number(ownedHero.n_exp));
		itemTrainExp = getTrainExp (level, new Number(ownedHero.n_exp), heroData.starNum, targetKnightLevel, targetKnightStarNum);

		SDConstants.CharacterAnimType careerType = (SDConstants.CharacterAnimType)PersistentSingleton<SDDataManager>.Instance.getHeroCareerById(itemId);
		itemImg.initCharacterModel (itemHashcode, careerType, SDConstants.KNIGHTS_MODLE_RATIO);
		levelText.gameObject.SetActive (true);
		// The frame index is hero lv plus star upgrades minus one, so lv 1 with no upgrades uses
		// the first frame.
		frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.rarityFrameSps[ownedHero.lv + ownedHero.starNumUpgradeTimes - 1];
		careerImg.sprite = PersistentSingleton<SLEffectManager>.Instance.careerIconSps[(int)careerType];
        PersistentSingleton<SDDataManager>.Instance.addRareKnightTag(careerImg, ownedHero.id, 0.64f);
        levelText.text = string.Empty + level;
		if (nameText) {
			nameText.text = SDGameManager.T(ownedHero.name);
		}
	}

    /// <summary>
    /// The result is the larger of exp/10 and 5, doubled, plus 6 to the power of starNum. For
    /// example, exp 30 gives 3, which is raised to 5, so the result is 10 + 36 = 46 at starNum 2.
    /// Exp 200 gives 20, so the result is 40 + 36 = 76.
    /// </summary>
    public Number getTrainExp(int level, Number exp, int starNum, int targetKnigtLevel, int trainKnightStarNum) {
        Number trainExp = Number.Zero;
		int numOfStarCompare = starNum - trainKnightStarNum;
		int numOfLevelCompare = level - targetKnigtLevel;


		Number numOfPercentage = exp / 10f;
		Number minLevelAdd = new Number (5);

		Number levelAdd = numOfPercentage;
		if (minLevelAdd > numOfPercentage) {
			levelAdd = minLevelAdd;
		}
        trainExp = levelAdd * 2f + (int)Mathf.Pow(6, starNum);
        return trainExp;
    }

	/// <summary>
	/// itemId 0 marks the slot as empty.
	/// </summary>
	public void initEmpty(){
		itemId = 0;
		frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.rarityFrameSps[0];
		removeBtn.gameObject.SetActive (false);
		levelText.gameObject.SetActive (false);
		addBtn.gameObject.SetActive (true);
		itemImg.setEmptyCharacterModel ();
		careerImg.sprite = Resources.Load<Sprite>("Sprites/empty");

        PersistentSingleton<SDDataManager>.Instance.addRareKnightTag(careerImg, 0, 1f);
    }

	/// <summary>
	/// Requires an RTTrainPageController on this object or a parent.
	/// </summary>
	public void removeBtnTapped(){
		RTTrainPageController trainPageController = GetComponentInParent<RTTrainPageController> ();
		trainPageController.removeTrainKnight (itemHashcode);
	}
}
