using UnityEngine;
using UnityEngine.UI;
using GameDataEditor;

/// <summary>
/// One recruit slot of a hire panel. updateEmployer shows the employer saved for employerIndex
/// (SDDataManager employers) and stores it on the SDSingleItem of the slot's button; a hired
/// employer leaves the slot empty (itemId 0). Tapping the slot selects it and opens the hire
/// dialog (RTHeroInfo) of the owning hire panel for that employer.
/// </summary>
public class RTSingleHireItem : MonoBehaviour
{
	public int employerIndex;
	public Button employerBtn;
	public Transform heroModel;
	public Image frameImg;
	public Image careerImg;
	public Text levelText;
	public Transform hiredTrans;

	public void updateEmployer()
	{
		SDSingleItem item = employerBtn.transform.GetComponent<SDSingleItem>();
		CharacterModelController model = heroModel.GetComponent<CharacterModelController>();
		GDEEmployerData employer = PersistentSingleton<SDDataManager>.Instance.getEmployer(employerIndex);

		if (employer == null || employer.isHired || employer.employerId == 0)
		{
			item.itemId = 0;
			item.itemExp = Number.Zero;
			item.itemLevel = 0;
			model.setEmptyCharacterModel();
			frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.rarityFrameSps[0];
			careerImg.sprite = Resources.Load<Sprite>("Sprites/empty");
			PersistentSingleton<SDDataManager>.Instance.addRareKnightTag(careerImg, 0, 1f);
			levelText.gameObject.SetActive(false);
			hiredTrans.gameObject.SetActive(employer != null && employer.isHired);
			return;
		}

		// employerLv holds the star the employer was rolled with.
		item.itemId = employer.employerId;
		item.itemExp = new Number(employer.n_employerExp);
		item.itemLevel = employer.employerLv;

		int career = PersistentSingleton<SDDataManager>.Instance.getHeroCareerById(item.itemId);
		model.initCharacterModelById(item.itemId, (SDConstants.CharacterAnimType)career, SDConstants.KNIGHTS_MODLE_RATIO, true);
		frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.rarityFrameSps[item.itemLevel - 1];
		careerImg.sprite = PersistentSingleton<SLEffectManager>.Instance.careerIconSps[career];
		PersistentSingleton<SDDataManager>.Instance.addRareKnightTag(careerImg, item.itemId, 0.64f);
		levelText.gameObject.SetActive(true);
		levelText.text = SDGameManager.T("LV.") + PersistentSingleton<SDDataManager>.Instance.getLevelByExp(item.itemExp);
		hiredTrans.gameObject.SetActive(false);
	}

	/// <summary>
	/// The slot index goes to SDGameManager.currentEmployerIndex, which the hire marks as hired.
	/// </summary>
	public void employerBtnTapped()
	{
		SDSingleItem item = employerBtn.transform.GetComponent<SDSingleItem>();
		if (item.itemId == 0)
		{
			return;
		}
		PersistentSingleton<SDGameManager>.Instance.currentEmployerIndex = employerIndex;

		RTHirePanel hirePanel = GetComponentInParent<RTHirePanel>();
		if (hirePanel != null)
		{
			hirePanel.selectEffect.position = transform.position;
			setHeroInfo(hirePanel.employerDetailPanel.GetComponent<RTHeroInfo>(), item);
			hirePanel.showHeroDetail();
			return;
		}
		RTHireHalfHour hireHalfHour = GetComponentInParent<RTHireHalfHour>();
		if (hireHalfHour != null)
		{
			hireHalfHour.selectEffect.position = transform.position;
			setHeroInfo(hireHalfHour.employerDetailPanel.GetComponent<RTHeroInfo>(), item);
			hireHalfHour.showHeroDetail();
		}
	}

	void setHeroInfo(RTHeroInfo heroInfo, SDSingleItem item)
	{
		heroInfo.currentSelectHeroId = item.itemId;
		heroInfo.currentSelectHeroExp = item.itemExp;
		heroInfo.currentSelectHeroLv = item.itemLevel;
	}
}
