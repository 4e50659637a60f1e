/*
 * Shows one dropped item by itemId. Each Init method finds the row with that id in its CSV
 * (material, potion or an equipment file), loads its sprite from Resources, and sets the
 * translated name if itemName is assigned. The two button handlers open a confirm alert with a
 * description: one for ids 10068 to 10072, one through a small fixed table of potion description
 * keys.
 */
using UnityEngine;

using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class RTSingleDrop : MonoBehaviour {

	public  Image itemImg;

	public Text itemName;

	public int itemId;
	// Use this for initialization
	void Start () {
	}
	/// <summary>
	/// Ids outside 10068 to 10072 do nothing.
	/// </summary>
	public void SummonStoneBtnTapped ()
	{
		if (itemId >= 10068 && itemId <= 10072) {
			string str = SDDataManager.Instance.getFiveRareKnightStoneDes (itemId);
			SLPopoutController.CreatePopoutAlert(string.Empty,str, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, string.Empty);
		}


	}//end of function summon stone

	/// <summary>
	/// index must be 0 to 3; for example index 1 reads key Potion_DES_21. The {0} placeholder and
	/// the two listed characters are removed before the alert is shown.
	/// </summary>
	public void PotionStoneBtnTapped (int index)
	{
		string str = string.Empty;
		int[] potionDescTable = {19,21,22,20};
		//根据道具Id 生成道具描述code
		str = SDGameManager.T("Potion_DES_"+potionDescTable[index]);
		str = str.Replace("{0}", string.Empty);
		str = str.Replace("点", string.Empty);
		str = str.Replace("點", string.Empty);
		SLPopoutController.CreatePopoutAlert(string.Empty,str, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, string.Empty);


	}
	/// <summary>
	/// Leaves the sprite and name unchanged when no row matches; the sprite path is built from the
	/// id itself.
	/// </summary>
	public void InitDropMaterial ()
	{
		List<Dictionary<string, string>> dictList = SDDataManager.Instance.ReadFromCSV ("material");


		for (int pos = 0; pos < dictList.Count; pos++) {    
			Dictionary<string, string> dict = dictList [pos];
			if (dict ["id"] == itemId.ToString ()) {
				itemImg.sprite = Resources.Load<Sprite> ("Sprites/Material_assets/material" + itemId);
				if (itemName) {
					itemName.text = SDGameManager.T (dict ["name"]);
				}
				break;
			}
		}

	}

	/// <summary>
	/// The sprite path comes from the row's image column, the name from key POTION_NAME_ plus the
	/// id.
	/// </summary>
	public void InitDropPotion ()
	{
		List<Dictionary<string, string>> dictList = SDDataManager.Instance.ReadFromCSV ("potion");
		for (int pos = 0; pos < dictList.Count; pos++) {    
			Dictionary<string, string> dict = dictList [pos];
			if (dict ["id"] == itemId.ToString ()) {

	
				itemImg.sprite = Resources.Load<Sprite> ("Sprites/PotionImage/" + dict ["image"]);
				if (itemName) {
					itemName.text = SDGameManager.T ("POTION_NAME_" + itemId);
				}
				break;
			}
		}

	}
	public void InitDropHandheld ()
	{
		InitDropEquip ("handheld");
	}
	public void InitDropArmor ()
	{
		InitDropEquip ("armor");
	}
	public void InitDropStone ()
	{
		InitDropEquip ("stone");
	}
	/// <summary>
	/// Shared by the three equipment wrappers: filename picks the CSV, and the sprite is loaded
	/// from Sprites/EquipImage using the row's image column.
	/// </summary>
	public void InitDropEquip (string filename)
	{
		List<Dictionary<string, string>> dictList = SDDataManager.Instance.ReadFromCSV (filename);
		for (int pos = 0; pos < dictList.Count; pos++) {    
			Dictionary<string, string> dict = dictList [pos];
			if (dict ["id"] == itemId.ToString ()) {
				itemImg.sprite = Resources.Load<Sprite> ("Sprites/EquipImage/" + dict ["image"]);
				if (itemName) {
					itemName.text = SDDataManager.Instance.getEquipNameTranslation(dict ["name"]); 
				}
				break;
			}
		}
	}
}
