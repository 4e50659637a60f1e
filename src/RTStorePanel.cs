/*
 * Runs the daily shop: it holds the slot views, regenerates saved goods once per calendar day and
 * renders them. initStorePanel starts a network time check and uses showGoods to flag a refresh
 * when the stored date differs from today. Update waits until RTTimeManager reports its flag, then
 * saves today's date and calls refreshGoods. refreshGoods picks a category for each slot by index,
 * chooseAGoodToSell draws a random id from the filtered CSV rows and saves it through setGood, and
 * updateGoods reads the saved goods back into the slot views. A paid reroll repeats the
 * save-and-refresh step for 10 gems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Stores;
using UnityEngine.Analytics;
using UnityEngineInternal;
using DG.Tweening;
using GameDataEditor;

public class RTStorePanel : MonoBehaviour
{

    public SDConstants.ForgeType goodsType;
    /// <summary>
    /// Slot views indexed by slot number. The array must hold at least SDConstants.storeItemsNum
    /// entries.
    /// </summary>
    public SDSingleEquipItem[] storeItems;
    public int nextRefreshTime;
    public Text cdTimeText;
    public RTStoreItemDetail storeItemDetail;
    public RTBasicRedDotController redDotController;
    public SLPlayerInfoController playerInfoController;
    public Transform getRandomEquipBtn;
    /// <summary>
    /// Set by showGoods when the stored refresh date is not today. It is consumed once in Update.
    /// </summary>
    public bool refreshFlag = false;


    void Start()
    {

    }

    /// <summary>
    /// Shows the currently saved goods at once. If the date changed, the regeneration happens later
    /// in Update, once the time check has set its flag.
    /// </summary>
    public void initStorePanel(){
        PersistentSingleton<RTTimeManager>.Instance.checkRealNetTime(true);
        redDotController.hideRedDot();
        showGoods();
        updateGoods();  
        refeshRandomEquipBtnState();

        //countdown text
        string CDTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().AddDays(1).ToString("yyyy-MM-dd") + " 00:00";
        cdTimeText.text = CDTime;
    }

    /// <summary>
    /// The free random-equipment button appears only once per day and only while at least one of
    /// the three equipment categories still has room.
    /// </summary>
    public void refeshRandomEquipBtnState(){
       bool isArmorFull = PersistentSingleton<SDDataManager>.Instance.checkArmorUnequipedUpToMaxNum(false);
       bool isHandheldFull = PersistentSingleton<SDDataManager>.Instance.checkHandheldUnequipedUpToMaxNum(false);
       bool isStoneFull = PersistentSingleton<SDDataManager>.Instance.checkStoneUnequipedUpToMaxNum(false);
       if(checkLastGetEquipTime() && (!isArmorFull || !isHandheldFull || !isStoneFull)){
            getRandomEquipBtn.gameObject.SetActive(true);
        }else{
            getRandomEquipBtn.gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// Compares the stored yyyyMMdd string with today's. Any mismatch, including a stored date
    /// later than today, counts as a new day.
    /// </summary>
    public bool checkLastGetEquipTime(){
        bool isNewDay = false;
        string lastRefreshTime = PersistentSingleton<SDDataManager>.Instance.settingData.randomGoodsRefreshTime;
        string currentTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMdd");
        if(lastRefreshTime != currentTime){
            isNewDay = true;
        }
        return isNewDay;
    
    }

    /// <summary>
    /// Only sets the flag. The actual refresh waits in Update.
    /// </summary>
    public void showGoods(){
        string lastRefreshTime = PersistentSingleton<SDDataManager>.Instance.settingData.goodsRefreshTime;
        string currentTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMdd");
        if(lastRefreshTime != currentTime){
            refreshFlag = true;
        }
    }
    public void saveCurrentRefreshTime(){
        string currentTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMdd");
        PersistentSingleton<SDDataManager>.Instance.settingData.goodsRefreshTime = currentTime;
    }

    /// <summary>
    /// Fills every slot by category according to its index. Slots 0–3 get one of enum values 0–2 at
    /// random, slots 4–7 get 3, slots 8–11 get 4, slot 12 gets 5, and every later slot gets 6.
    /// </summary>
    public void refreshGoods(){
        Debug.Log("refreshGoods");
        int n;


        for (int i = 0; i < SDConstants.storeItemsNum; i++)
        {
            // The seed comes from the current time to the second plus the slot index. Two
            // refreshes in the same second therefore draw the same goods.
            n = PersistentSingleton<SDDataManager>.Instance.getInteger(PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("MMddHHmmss"));
            UnityEngine.Random.InitState(n * 10 + i);
            int type;
            if (i < 4)
            {
                type = UnityEngine.Random.Range(0, 3);
            }
            else if (i > 3 && i < 8)
            {
                type = 3;
            }
            else if (i > 7 && i < 12)
            {
                type = 4;
            }
            else if (i == 12)
            {
                type = 5;
            }
            else 
            {
                type = 6;
            }
            // Passes the category to chooseAGoodToSell through the shared goodsType field.
            goodsType = (SDConstants.ForgeType)type;

            chooseAGoodToSell(i);
        }

        updateGoods();

    }
    /// <summary>
    /// Maps goodsType to an id and saves it for the slot. Gem and WakeStone always use id 20, and
    /// any other type saves id 0.
    /// </summary>
    public void chooseAGoodToSell(int goodIndex){
        int goodId = 0;        
        if (goodsType == SDConstants.ForgeType.Handheld)
        {
            goodId = getEquipGoodId("handheld");
        }
        else if (goodsType == SDConstants.ForgeType.Armor)
        {
            goodId = getEquipGoodId("armor");
            
        }
        else if (goodsType == SDConstants.ForgeType.Stone)
        {
            goodId = getEquipGoodId("stone");
        }
        else if (goodsType == SDConstants.ForgeType.Potion)
        {
            goodId = getPotionGoodId();
        }
        else if (goodsType == SDConstants.ForgeType.Material)
        {
            goodId = getMaterialId();
        }
        else if (goodsType == SDConstants.ForgeType.Gem)
        {
            goodId = 20;
        }
        else if (goodsType == SDConstants.ForgeType.WakeStone)
        {
            goodId = 20;
        }
        PersistentSingleton<SDDataManager>.Instance.setGood(goodIndex, goodId, (int)goodsType, false);
    }


    /// <summary>
    /// Draws a random rarity with five weights and keeps rows of that rarity within a level window
    /// around the forge level. Id 9999 is excluded. For forge level 1 the window is 1–3, and for
    /// level 9 it is 8–10 because the top is clamped.
    /// </summary>
    public int getEquipGoodId(string fileName){
        int resultId = 0;
        List<Dictionary<string, string>> csvData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV(fileName);
        List<Dictionary<string, string>> availableList = new List<Dictionary<string, string>>();
        int rarity = PersistentSingleton<SDDataManager>.Instance.getRandomRarityByProb(0f,0.7f,0.21f,0.06f,0.03f);
        int forgeLevel = PersistentSingleton<SDDataManager>.Instance.getForgeLevel();
        int minLevel = forgeLevel - 1 < 1 ? 1 : forgeLevel - 1;
        int maxLevel = forgeLevel + 2 > 10 ? 10 : forgeLevel + 2;
        for(var i = 0; i < csvData.Count; i++){
            Dictionary<string, string> currData = csvData[i];
            // Rarity is compared as text, so the column must hold the plain number, for example
            // "2".
            if(currData["rarity"] == rarity.ToString() && checkMeetForgeLevel(PersistentSingleton<SDDataManager>.Instance.getInteger(currData["level"]),minLevel,maxLevel) && currData["id"] != "9999" )
            {
                availableList.Add(currData);
            }
        }

        resultId = PersistentSingleton<SDDataManager>.Instance.getInteger(availableList[UnityEngine.Random.Range(0,availableList.Count)]["id"]);

        return resultId;
    }

    public bool checkMeetForgeLevel(int lv, int minLv, int maxLv){

        bool inRange = false;
        if(lv >= minLv && lv <= maxLv){
            inRange = true;
        }
        return inRange;

    }

    /// <summary>
    /// Like getEquipGoodId but with no level window. It keeps rows that showPermanetPotion accepts
    /// and excludes id 99999.
    /// </summary>
    public int getPotionGoodId(){
        int resultId = 0;

        List<Dictionary<string, string>> csvData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("potion");
        List<Dictionary<string, string>> availableList = new List<Dictionary<string, string> >();
        int rarity = PersistentSingleton<SDDataManager>.Instance.getRandomRarityByProb(0f, 0f, 0.11f, 0.06f, 0.04f);
        for(var i = 0; i < csvData.Count; i++){
            Dictionary<string, string> currData = csvData[i];
            if(currData["rarity"] == rarity.ToString() && currData["id"] != "99999" && PersistentSingleton<SDDataManager>.Instance.showPermanetPotion(currData["id"]))
            {
                availableList.Add(currData);
            }
        }

        resultId = PersistentSingleton<SDDataManager>.Instance.getInteger(availableList[UnityEngine.Random.Range(0,availableList.Count)]["id"]);
        
        return resultId;
    }
    /// <summary>
    /// Keeps rows of the drawn rarity that checkMaterialCanSell allows, then picks one at random.
    /// </summary>
    public int getMaterialId(){
        int resultId = 0;

        List<Dictionary<string, string>> csvData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("material");
        List<Dictionary<string, string>> availableList = new List<Dictionary<string, string> >();
        int rarity = PersistentSingleton<SDDataManager>.Instance.getRandomRarityByProb(0.55f, 0.24f, 0.11f, 0.06f, 0.04f);
        for(var i = 0; i < csvData.Count; i++){
            Dictionary<string, string> currData = csvData[i];
            if(currData["rarity"] == rarity.ToString() && checkMaterialCanSell(currData["id"]))
            {
                availableList.Add(currData);
            }
        }

        resultId = PersistentSingleton<SDDataManager>.Instance.getInteger(availableList[UnityEngine.Random.Range(0,availableList.Count)]["id"]);

        return resultId;
    }

    /// <summary>
    /// Only ids 10001–10035 and 10048–10067, both inclusive, are sellable. For example, 10036 is
    /// rejected.
    /// </summary>
    public bool checkMaterialCanSell(string id){
        int iId = PersistentSingleton<SDDataManager>.Instance.getInteger(id);
        //除去不能买到的部分
        if( (iId >= 10001 && iId <= 10035) || (iId >= 10048 && iId <= 10067) ){
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads each saved good back into its slot view. The index and sold flag are set before the
    /// type-specific init. A good of an unlisted type leaves its slot view unchanged.
    /// </summary>
    public void updateGoods(){
        for(int i = 0; i < SDConstants.storeItemsNum; i++){
            GDEGoodData goods = PersistentSingleton<SDDataManager>.Instance.getGood(i);
            storeItems[i].itemIndex = i; 
            storeItems[i].isSold = goods.isSold;
            if(goods.goodType == (int)SDConstants.ForgeType.Handheld){
                storeItems[i].InitHandheld(goods.id, false);
            }
            else if (goods.goodType == (int)SDConstants.ForgeType.Armor)
            {
                storeItems[i].InitArmor(goods.id, false);
            }
            else if (goods.goodType == (int)SDConstants.ForgeType.Stone)
            {
                storeItems[i].InitStone(goods.id, false);
            }
            else if (goods.goodType == (int)SDConstants.ForgeType.Potion)
            {
                storeItems[i].InitPotion(goods.id, false);
            }
            else if (goods.goodType == (int)SDConstants.ForgeType.Material)
            {
                storeItems[i].InitMaterial(goods.id, false);
            }
            else if(goods.goodType == (int)SDConstants.ForgeType.Gem){
                storeItems[i].InitGem(goods.id);
            }
            else if(goods.goodType == (int)SDConstants.ForgeType.WakeStone){
                storeItems[i].InitWakeStone(goods.id);
            }
        }
    }


    //////actions////////

    public void closeBtnTapped()
    {
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(transform);
    }
    /// <summary>
    /// Same save-then-refresh sequence as the gem reroll, with no charge.
    /// </summary>
    public void refreshGoodsSuccess(){
        saveCurrentRefreshTime();
        refreshGoods();
    }

    /// <summary>
    /// A reroll costs 10 gems. The date is saved, so the automatic daily refresh does not run again
    /// today.
    /// </summary>
    public void refreshByGemBtnTapped()
    {
        if (PersistentSingleton<SDDataManager>.Instance.GetGem() >= 10)
        {
            PersistentSingleton<SDDataManager>.Instance.ChangeGem(-10);
            saveCurrentRefreshTime();
            refreshGoods();
        }
        else
        {
            //to gem store
            string tempStr = SDGameManager.T("DiamondNotEnough");
            PersistentSingleton<SDGameManager>.Instance.goToStore(playerInfoController);
            SLPopoutController.CreatePopoutMessage(tempStr, 901, null);

        }
    }

	/// <summary>
	/// Regenerates at most once per flag. The flag is cleared first, so later frames skip this
	/// block.
	/// </summary>
	void Update ()
	{
		if(refreshFlag && PersistentSingleton<RTTimeManager>.Instance.flag){
            refreshFlag = false;
            saveCurrentRefreshTime();
            refreshGoods();
            return;
		}
	}

}
