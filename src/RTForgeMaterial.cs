using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One material a forge needs: the material's picture, frame, name and the owned/required count,
/// red while the player holds too few. RTForgePanel fills one per entry of the forgeMaterial row of
/// the forge level and type; SDSingleEquipItem only declares a field of this type.
/// </summary>
public class RTForgeMaterial : MonoBehaviour
{
	public int materialId;
	public int reqNum;

	public Image itemImg;
	public Image frameImg;
	public Text itemName;
	public Text numText;

	private void Start()
	{
	}

	/// <summary>
	/// reqNum is the amount for the forge shown, e.g. ten times the table amount for a ten-forge.
	/// </summary>
	public void initForgeMaterial(int id, int num)
	{
		this.materialId = id;
		this.reqNum = num;
		this.itemImg.sprite = Resources.Load<Sprite>("Sprites/Material_assets/material" + id);
		this.itemName.text = PersistentSingleton<SDDataManager>.Instance.getMaterialNameById(id);
		List<Dictionary<string, string>> list = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("material");
		for (int i = 0; i < list.Count; i++)
		{
			if (PersistentSingleton<SDDataManager>.Instance.getInteger(list[i]["id"]) == id)
			{
				int rarity = PersistentSingleton<SDDataManager>.Instance.getInteger(list[i]["rarity"]);
				Sprite[] frames = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps;
				if (frames != null && rarity >= 1 && rarity <= frames.Length)
				{
					this.frameImg.sprite = frames[rarity - 1];
				}
				break;
			}
		}
		int ownNum = PersistentSingleton<SDDataManager>.Instance.getMaterialNum(id);
		string ownStr = ownNum >= num ? (string.Empty + ownNum) : ("<color=#FF0000FF>" + ownNum + "</color>");
		this.numText.text = ownStr + "/" + num;
	}

	public bool isEnough()
	{
		return PersistentSingleton<SDDataManager>.Instance.getMaterialNum(this.materialId) >= this.reqNum;
	}
}
