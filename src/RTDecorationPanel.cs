using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The castle decoration panel: the main castle level with its exp toward the next level, and the
/// level of each of the ten buildings, one row a building (in SDConstants.BuildingType order)
/// copied from buildingItemPrefab; a row's tap raises its building. Every building level raised adds
/// castle exp (SDDataManager.GuildBuildingsAndTargets).
/// </summary>
public class RTDecorationPanel : MonoBehaviour
{
	public Text castleLvText;
	public Text castleExpText;
	public Slider castleExpSlider;
	public Text buildingItemPrefab;
	public Transform buildingParent;
	public SDHomeScene homeScene;

	private List<Text> buildingItems = new List<Text>();

	public void initDecoration()
	{
		SDDataManager dataManager = PersistentSingleton<SDDataManager>.Instance;
		castleLvText.text = SDGameManager.T("LV.") + dataManager.getMainCastleLevel();
		int currExp = dataManager.getMainCastleNextLevelCurrExp();
		int reqExp = dataManager.getMainCastleNextLevelReqExp();
		// Past the last level of the table both are 0: the bar shows full and MAX.
		if (reqExp > 0) {
			castleExpText.text = currExp + "/" + reqExp;
			castleExpSlider.value = (float)currExp / reqExp;
		} else {
			castleExpText.text = SDGameManager.T("MAX");
			castleExpSlider.value = 1f;
		}

		buildingItemPrefab.gameObject.SetActive(false);
		SDConstants.BuildingType[] buildings = (SDConstants.BuildingType[])System.Enum.GetValues(typeof(SDConstants.BuildingType));
		while (buildingItems.Count < buildings.Length) {
			Text item = Instantiate(buildingItemPrefab, buildingParent);
			item.gameObject.SetActive(true);
			SDConstants.BuildingType building = buildings[buildingItems.Count];
			item.GetComponent<Button>().onClick.AddListener(() => buildingBtnTapped(building));
			buildingItems.Add(item);
		}
		for (int i = 0; i < buildings.Length; i++) {
			buildingItems[i].text = SDGameManager.T(buildings[i].ToString()) + " " + SDGameManager.T("LV.") + getBuildingLv(buildings[i]);
		}
	}

	/// <summary>
	/// A building row's tap: the building goes up a level (the data files give no price) and the
	/// panel and the home show the new levels and castle exp.
	/// </summary>
	public void buildingBtnTapped(SDConstants.BuildingType building)
	{
		SDDataManager dataManager = PersistentSingleton<SDDataManager>.Instance;
		switch (building) {
		case SDConstants.BuildingType.Wall:
			dataManager.upgradeDecoWallLv();
			break;
		case SDConstants.BuildingType.Garden:
			dataManager.upgradeDecoGardenLv();
			break;
		case SDConstants.BuildingType.CongressHall:
			dataManager.upgradeDecoCongressHallLv();
			break;
		case SDConstants.BuildingType.KnightResidence:
			dataManager.upgradeDecoKnightResidenceLv();
			break;
		case SDConstants.BuildingType.KnightRestaurant:
			dataManager.upgradeDecoKnightRestaurantLv();
			break;
		case SDConstants.BuildingType.Altar:
			dataManager.upgradeDecoAltarLv();
			break;
		case SDConstants.BuildingType.Stable:
			dataManager.upgradeDecoStableLv();
			break;
		case SDConstants.BuildingType.UtilityRoom:
			dataManager.upgradeDecoUtilityRoomLv();
			break;
		case SDConstants.BuildingType.MageHall:
			dataManager.upgradeDecoMageHallLv();
			break;
		default:
			dataManager.upgradeDecoTheaterLv();
			break;
		}
		initDecoration();
		// The home shows the castle level a raise may have changed.
		if (homeScene) {
			homeScene.refreshHomeInfo();
		}
	}

	private int getBuildingLv(SDConstants.BuildingType building)
	{
		SDDataManager dataManager = PersistentSingleton<SDDataManager>.Instance;
		switch (building) {
		case SDConstants.BuildingType.Wall:
			return dataManager.getDecoWallLv();
		case SDConstants.BuildingType.Garden:
			return dataManager.getDecoGardenLv();
		case SDConstants.BuildingType.CongressHall:
			return dataManager.getDecoCongressHallLv();
		case SDConstants.BuildingType.KnightResidence:
			return dataManager.getDecoKnightResidenceLv();
		case SDConstants.BuildingType.KnightRestaurant:
			return dataManager.getDecoKnightRestaurantLv();
		case SDConstants.BuildingType.Altar:
			return dataManager.getDecoAltarLv();
		case SDConstants.BuildingType.Stable:
			return dataManager.getDecoStableLv();
		case SDConstants.BuildingType.UtilityRoom:
			return dataManager.getDecoUtilityRoomLv();
		case SDConstants.BuildingType.MageHall:
			return dataManager.getDecoMageHallLv();
		default:
			return dataManager.getDecoTheaterLv();
		}
	}
}
