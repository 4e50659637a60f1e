using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameDataEditor;

/// <summary>
/// The list of the NPC targets the player has taken on (playerData.targets), one RTSingleTarget
/// row a target, copied from singleTargetPrefab under targetParent, with the number of targets
/// on the panel. A row finds this panel as its parent, so targetParent must lie under the panel.
/// </summary>
public class RTTargetPanel : MonoBehaviour
{
	public Transform singleTargetPrefab;
	public Transform targetParent;
	public Text targetNumText;

	/// <summary>
	/// Rebuilds every row from the save data. The old rows are destroyed at the end of the frame,
	/// as a row that completes its target calls this from its own confirm callback.
	/// </summary>
	public void initTargetPanel()
	{
		singleTargetPrefab.gameObject.SetActive(false);
		foreach (Transform tr in targetParent) {
			Destroy(tr.gameObject);
		}

		List<GDETargetData> targets = PersistentSingleton<SDDataManager>.Instance.getTargets();
		for (int i = 0; i < targets.Count; i++) {
			GDETargetData targetData = targets[i];
			Transform itemTrans = Instantiate(singleTargetPrefab, targetParent);
			itemTrans.gameObject.SetActive(true);
			itemTrans.localScale = Vector3.one;
			RTSingleTarget item = itemTrans.GetComponent<RTSingleTarget>();
			item.id = targetData.id;
			item.npcId = targetData.NPCID;
			item.initTarget();
		}

		refreshTargetNum();
	}

	/// <summary>
	/// Counts the saved targets, so a row abandoned (and only hidden) no longer counts.
	/// </summary>
	public void refreshTargetNum()
	{
		targetNumText.text = PersistentSingleton<SDDataManager>.Instance.getTargets().Count + string.Empty;
	}
}
