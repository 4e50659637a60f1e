using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The result shown after a summon is bought. initSummonStone draws one of the five rare-knight
/// summon stones (materials 10068..10072, one per rare hero 10000001..10000005), puts
/// summonStoneNum of them into the material bag and shows the stone, its name and the count.
/// </summary>
public class RTSummonResult : MonoBehaviour
{
	public Image itemImg;
	public Text itemName;
	public Text itemNumText;
	public Text itemDes;
	public int summonStoneNum = 10;

	public void initSummonStone()
	{
		int stoneId = 10068 + Random.Range(0, 5);
		PersistentSingleton<SDDataManager>.Instance.addMaterial(stoneId, summonStoneNum);

		// Material sprites are named by id, as in the bag.
		itemImg.sprite = Resources.Load<Sprite>("Sprites/Material_assets/material" + stoneId);
		itemName.text = PersistentSingleton<SDDataManager>.Instance.getMaterialNameById(stoneId);
		itemNumText.text = "X" + summonStoneNum;
		itemDes.text = PersistentSingleton<SDDataManager>.Instance.getFiveRareKnightStoneDes(stoneId);
	}
}
