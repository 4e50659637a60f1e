using UnityEngine;

/// <summary>
/// The rebirth door of the home scene. It opens once the best passed level reaches
/// reactivePassLevel (100, where rebirth starts to give elf stones) and stays shut after a rebirth
/// until the level is reached again. The pass-100 tutorial opens it by setting isDoorActive.
/// </summary>
public class SDReactiveDoor : MonoBehaviour
{
	public bool isDoorActive;
	public int reactivePassLevel = 100;
	public Transform activeDoor;
	public Transform inactiveDoor;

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
}
