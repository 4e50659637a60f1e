/*
 * Holds the Inspector references and state for a paged equipment purchase view: page controllers,
 * page prefab and parent, page indices and the text and image fields for the selected equipment's
 * stats, owned count and price. Start is empty, so nothing is set up here.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GameDataEditor;

public class SDEquipBuyController : MonoBehaviour {
	public List<SDPageController> pagesController;
    public SDConstants.EquipType _type;
	public Transform pagePrefab;
	public Transform pagesParent;
	public int currentPageIndex = 0;
	public int maxPageIndex;

    public Image equipImg;
    public Text equipName;
    public Text equipHp;
    public Text equipAtk;
    public Text equipMp;
    public Text equipNumOwned;
    public Text equipPrice;
    public Text pageText;

    public int currEquipId;
    public int currEquipLv;
    public int currEquipType;
    public int ownedNum;
	// Use this for initialization
	void Start () {
		
	}
}
