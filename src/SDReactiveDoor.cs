using UnityEngine;

/// <summary>
/// The rebirth door of the home scene. It opens once the best passed level reaches
/// reactivePassLevel (100, where rebirth starts to give elf stones) and stays shut after a rebirth
/// until the level is reached again. The pass-100 tutorial opens it by setting isDoorActive. Its
/// tap shows the rebirth panel (relicSelect) when open, else the floor to pass first.
/// </summary>
public class SDReactiveDoor : MonoBehaviour
{
	public bool isDoorActive;
	public int reactivePassLevel = 100;
	public Transform activeDoor;
	public Transform inactiveDoor;
	public RTRelicSelect relicSelect;

	void Start()
	{
		initReactiveDoor();
	}

	public void initReactiveDoor()
	{
		isDoorActive = PersistentSingleton<SDDataManager>.Instance.GetMaxPassLevel() >= reactivePassLevel;
		refreshDoorState();
	}

	public void refreshDoorState()
	{
		activeDoor.gameObject.SetActive(isDoorActive);
		inactiveDoor.gameObject.SetActive(!isDoorActive);
	}

	public void doorBtnTapped()
	{
		if (!isDoorActive) {
			string popMsg = string.Format(SDGameManager.T("PassLevelMsg"), reactivePassLevel);
			SLPopoutController.CreatePopoutMessage(popMsg, 901, null);
			return;
		}
		relicSelect.transform.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(relicSelect.transform);
		relicSelect.initRelicSelectPanel();
	}
}
