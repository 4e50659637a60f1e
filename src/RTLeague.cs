using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameDataEditor;

/// <summary>
/// The league (guild hall) panel. It holds the hire panel and opens the half-hour recruit list,
/// shows the recruits waiting in the hall (the employers not yet hired, from SDDataManager), a hint
/// while a recruit can be hired, and its close button once the panel has finished opening.
/// </summary>
public class RTLeague : MonoBehaviour
{
	public Transform closeBtn;
	public RTHirePanel hirePanel;
	public Transform hireHalfHourPanel;

	public Transform employerPrefab;
	public Transform employersParent;
	public Text employersEmptyText;
	public Transform hintTrans;

	private List<GameObject> employers = new List<GameObject>();

	/// <summary>
	/// The close button comes back after the open animation, so a tap during it cannot close the
	/// panel half open.
	/// </summary>
	public void showCloseBtn()
	{
		StartCoroutine(IEShowCloseBtn());
	}

	IEnumerator IEShowCloseBtn()
	{
		yield return new WaitForSeconds(PersistentSingleton<UIEffectManager>.Instance.fadeTime);
		closeBtn.gameObject.SetActive(true);
	}

	public void showEmployers()
	{
		foreach (GameObject employer in employers)
		{
			Destroy(employer);
		}
		employers.Clear();
		employerPrefab.gameObject.SetActive(false);

		for (int i = 0; i < SDConstants.maxHireNumPerTime; i++)
		{
			GDEEmployerData employerData = PersistentSingleton<SDDataManager>.Instance.getEmployer(i);
			if (employerData == null || employerData.isHired || employerData.employerId == 0)
			{
				continue;
			}
			GameObject employerObj = Instantiate(employerPrefab.gameObject, employersParent);
			employerObj.SetActive(true);
			int career = PersistentSingleton<SDDataManager>.Instance.getHeroCareerById(employerData.employerId);
			employerObj.GetComponent<CharacterModelController>().initCharacterModelById(employerData.employerId, (SDConstants.CharacterAnimType)career, SDConstants.KNIGHTS_MODLE_RATIO, true);
			employers.Add(employerObj);
		}
		employersEmptyText.gameObject.SetActive(employers.Count == 0);
	}

	/// <summary>
	/// The half-hour recruit list opens over the hall; its close shows the hall's recruits again.
	/// </summary>
	public void hireHalfHourBtnTapped()
	{
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(hireHalfHourPanel);
		hireHalfHourPanel.GetComponent<RTHireHalfHour>().initHirePanel();
	}

	/// <summary>
	/// The hint shows while a recruit waits in the hall and the guild has room for one more.
	/// </summary>
	public void checkShowHint()
	{
		bool show = !PersistentSingleton<SDDataManager>.Instance.checkIfEmployersIsEmpty() && PersistentSingleton<SDDataManager>.Instance.checkIfCanHireKnight();
		hintTrans.gameObject.SetActive(show);
	}
}
