/*
 * Shows the detail popup for one store slot and handles buying it. The slot is held in equipItem,
 * which must be assigned before initStoreItemDetail is called. That method resets the popup, sets
 * the default buttons and then branches on the item type. Each type-specific init scans its CSV
 * table for the row whose id matches equipItem.itemId, fills the texts and images from it, and
 * finishes with refreshBtnStates. Potions and materials are bought with coins through buyBtn, and
 * every other type with gems through buyGemBtn. A successful purchase is handed to equipItem,
 * after which the popup closes and the owning RTStorePanel redraws its slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Stores;
using UnityEngine.Analytics;
using UnityEngineInternal;
using DG.Tweening;

public class RTStoreItemDetail : MonoBehaviour
{

    /// <summary>
    /// The slot item being shown. Its type, id, rarity, level, prices and sold flag drive every
    /// method below.
    /// </summary>
    public SDSingleEquipItem equipItem;
    public Text levelText;
    public Text buyPriceText;
    public Text buyGemPriceText;
    public Text itemName;
    public Text itemType;
    public Image itemImg;
    public Image frameImg;
    public Text itemDes;
    public Text itemHp;
    public Text itemAtk;
    public Text itemMp;
    public Text itemMgDamage;
    public Button buyBtn;
    public Button buyGemBtn;
    /// <summary>
    /// Asked to reload all slot views from saved data whenever this popup closes, so a purchase
    /// shows up in the grid.
    /// </summary>
    public RTStorePanel storePanel;
    /// <summary>
    /// Holds the stat rows; it is hidden for potions and materials, which have no hp/atk/mp values.
    /// </summary>
    public Transform statusPanel;
    public SLPlayerInfoController playerInfoController;
    public Text suitCareerText;


    void Start()
    {
       
    }

    /// <summary>
    /// Builds the bonus description from one CSV row. The row must contain every key read here,
    /// because the Dictionary indexer throws on a missing key. Seven of the values are read as
    /// integers and hpRegenPerTurn as a Number. GetEquipDes does not receive goldRate.
    /// </summary>
    public void setStatus(Dictionary<string,string> s)
    {
        int cri = PersistentSingleton<SDDataManager>.Instance.getInteger(s["cri"].ToString());
        int criDmg = PersistentSingleton<SDDataManager>.Instance.getInteger(s["criDamage"].ToString());
        int dodge = PersistentSingleton<SDDataManager>.Instance.getInteger(s["dodge"].ToString());
        int dmgRed = PersistentSingleton<SDDataManager>.Instance.getInteger(s["dmgReduction"].ToString());
        int dmgRef = PersistentSingleton<SDDataManager>.Instance.getInteger(s["dmgReflection"].ToString());
        int gldRate = PersistentSingleton<SDDataManager>.Instance.getInteger(s["goldRate"].ToString());
        int mgRate = PersistentSingleton<SDDataManager>.Instance.getInteger(s["mgRate"].ToString());
        Number hpReg = new Number(s["hpRegenPerTurn"].ToString());
        itemDes.text = PersistentSingleton<SDDataManager>.Instance.GetEquipDes(cri, criDmg, dodge, dmgRed, dmgRef, mgRate, hpReg);
        // When the item has no bonuses the description would be blank, so the localized generic
        // equip text is shown instead.
        if (itemDes.text == string.Empty)
        {
            itemDes.text = SDGameManager.T("EquipDesText");
        }
    }

    /// <summary>
    /// Entry point for showing an item. It must run after equipItem is set, because everything here
    /// reads from it.
    /// </summary>
    public void initStoreItemDetail(){
        // Resets state left over from the previously shown item, since the same popup is reused
        // for every slot.
        statusPanel.gameObject.SetActive(true);
        suitCareerText.text = string.Empty;
        // Rarity is 1-based while the frame array is 0-based, so rarity 1 uses equipFrameSps[0]
        // and rarity 3 uses equipFrameSps[2].
        frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps[equipItem.itemRarity - 1];
        levelText.text = SDGameManager.T("LV.") + equipItem.itemLevel;
        // By default the gem button is shown. The potion and material branches below swap this to
        // the coin button.
        buyBtn.gameObject.SetActive(false);
        buyGemBtn.gameObject.SetActive(true);
        // Only these five types fill the details. A slot of any other type keeps the reset values
        // set above, and refreshBtnStates is not called for it.
        if(equipItem.type == SDConstants.ForgeType.Armor){
            initArmorDetail();
        }
        else if(equipItem.type == SDConstants.ForgeType.Handheld){
            initHandheldDetail();
        }
        else if(equipItem.type == SDConstants.ForgeType.Stone){
            initStoneDetail();
        }
        else if(equipItem.type == SDConstants.ForgeType.Potion){
            // Potions and materials are coin purchases and have no stat rows, so the panel and
            // button visibility are switched before their data is loaded.
            statusPanel.gameObject.SetActive(false);
            buyBtn.gameObject.SetActive(true);
            buyGemBtn.gameObject.SetActive(false);
            initPotionDetail();
        }
        else if(equipItem.type == SDConstants.ForgeType.Material){
            statusPanel.gameObject.SetActive(false);
            buyBtn.gameObject.SetActive(true);
            buyGemBtn.gameObject.SetActive(false);
            initMaterialDetail();
        }
    }

    /// <summary>
    /// Loads the armor table and shows the first row whose numeric id equals equipItem.itemId. If
    /// no row matches, only the button refresh runs and the texts from the previous item remain.
    /// </summary>
    public void initArmorDetail()
    {
        List<Dictionary<string, string>> armorData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("armor");

        for (int i = 0; i < armorData.Count; i++)
        {
            Dictionary<string, string> currData = armorData[i];
            // The CSV id is a string, so it is converted with getInteger before it is compared
            // with the integer itemId.
            if (PersistentSingleton<SDDataManager>.Instance.getInteger(currData["id"]) == equipItem.itemId)
            {
                itemImg.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + currData["image"]);
                itemName.text = PersistentSingleton<SDDataManager>.Instance.getEquipNameTranslation(currData["name"]); 
                itemType.text = "盔甲";
                itemHp.text = string.Empty + new Number(currData["hp"]);
                itemAtk.text = string.Empty + new Number(currData["str"]);
                itemMp.text = string.Empty + new Number(currData["mp"]);
                itemMgDamage.text = string.Empty + new Number(currData["mgDamage"]);
                frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps[equipItem.itemRarity - 1];
                levelText.text = SDGameManager.T("LV.") + equipItem.itemLevel;
                setStatus(currData);
                // The type column goes from string to enum to int, and the int selects the
                // suitable-career text.
                suitCareerText.text = PersistentSingleton<SDDataManager>.Instance.getArmorSuitCareerText((int)PersistentSingleton<SDDataManager>.Instance.getArmorTypeByString(currData["type"]));
                // Stops at the first match, so a duplicate id later in the table is never shown.
                break;
            }
        }
        // Runs whether or not a row matched, so the buttons always reflect the sold flag and the
        // price.
        refreshBtnStates();
    }

    /// <summary>
    /// Same flow as initArmorDetail, but it reads the handheld table and uses the handheld career
    /// lookup.
    /// </summary>
    public void initHandheldDetail()
    {
        List<Dictionary<string, string>> armorData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("handheld");

        for (int i = 0; i < armorData.Count; i++)
        {
            Dictionary<string, string> currData = armorData[i];
            if (PersistentSingleton<SDDataManager>.Instance.getInteger(currData["id"]) == equipItem.itemId)
            {
                itemImg.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + currData["image"]);
                itemName.text = PersistentSingleton<SDDataManager>.Instance.getEquipNameTranslation(currData["name"]); 
                itemType.text = "手持";
                itemHp.text = string.Empty + new Number(currData["hp"]);
                itemAtk.text = string.Empty + new Number(currData["str"]);
                itemMp.text = string.Empty + new Number(currData["mp"]);
                itemMgDamage.text = string.Empty + new Number(currData["mgDamage"]);
                frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps[equipItem.itemRarity - 1];
                levelText.text = SDGameManager.T("LV.") + equipItem.itemLevel;
                setStatus(currData);
                suitCareerText.text = PersistentSingleton<SDDataManager>.Instance.getHandheldSuitCareerText((int)PersistentSingleton<SDDataManager>.Instance.getHandheldTypeByString(currData["type"]));
                break;
            }
        }
        refreshBtnStates();
    }
    /// <summary>
    /// Same flow as initArmorDetail, but it reads the stone table and uses the stone career lookup.
    /// </summary>
    public void initStoneDetail(){
        List<Dictionary<string, string>> stone = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("stone");
        for (int i = 0; i < stone.Count; i++)
        {
            Dictionary<string, string> currData = stone[i];
            if (PersistentSingleton<SDDataManager>.Instance.getInteger(currData["id"]) == equipItem.itemId)
            {
                itemImg.sprite = Resources.Load<Sprite>("Sprites/EquipImage/" + currData["image"]);
                itemName.text = PersistentSingleton<SDDataManager>.Instance.getEquipNameTranslation(currData["name"]); 
                itemType.text = "饰品";
                itemHp.text = string.Empty + new Number(currData["hp"]);
                itemAtk.text = string.Empty + new Number(currData["str"]);
                itemMp.text = string.Empty + new Number(currData["mp"]);
                itemMgDamage.text = string.Empty + new Number(currData["mgDamage"]);
                frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps[equipItem.itemRarity - 1];
                levelText.text = SDGameManager.T("LV.") + equipItem.itemLevel;
                setStatus(currData);
                suitCareerText.text = PersistentSingleton<SDDataManager>.Instance.getStoneSuitCareerText((int)PersistentSingleton<SDDataManager>.Instance.getStoneTypeByString(currData["type"]));
                break;
            }
        }
        refreshBtnStates();
    }
    /// <summary>
    /// Shows a potion row. The image comes from the potion sprite folder and the description comes
    /// from GetPotionDes instead of setStatus.
    /// </summary>
    public void initPotionDetail(){

        List<Dictionary<string, string>> potionData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("potion");

        for (int i = 0; i < potionData.Count; i++)
        {
            Dictionary<string, string> currData = potionData[i];
            if (PersistentSingleton<SDDataManager>.Instance.getInteger(currData["id"]) == equipItem.itemId)
            {
                itemImg.sprite = Resources.Load<Sprite>("Sprites/PotionImage/" + currData["image"]);
                // The name is a localization key built from the id, so item 5 looks up
                // "POTION_NAME_5".
                itemName.text = SDGameManager.T("POTION_NAME_" + equipItem.itemId);
                itemType.text = "药水";
                levelText.text = SDGameManager.T("LV.") + equipItem.itemLevel;
                frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps[equipItem.itemRarity - 1];
                itemDes.text = PersistentSingleton<SDDataManager>.Instance.GetPotionDes(SDGameManager.T(currData["des"]),currData["special"],false); 
                break;
            }
        }
        refreshBtnStates();
    }

    /// <summary>
    /// Shows a material row. The description is overwritten step by step, so the last rule that
    /// applies wins.
    /// </summary>
    public void initMaterialDetail()
    {
        List<Dictionary<string, string>> materialData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("material");

        for (int i = 0; i < materialData.Count; i++)
        {
            Dictionary<string, string> currData = materialData[i];
            if (PersistentSingleton<SDDataManager>.Instance.getInteger(currData["id"]) == equipItem.itemId)
            {
                // The sprite path uses the item id, not a CSV column, so material 10001 loads
                // "Sprites/Material_assets/material10001".
                itemImg.sprite = Resources.Load<Sprite>("Sprites/Material_assets/material" + equipItem.itemId);
                itemName.text = SDGameManager.T(currData["name"]);
                int currRarity = PersistentSingleton<SDDataManager>.Instance.getInteger(currData["rarity"]);
                itemType.text = "材料";
                itemDes.text = SDGameManager.T("MaterialDesText");
                // Badge materials put the row's rarity into the {0} placeholder of the localized
                // badge text.
                if(currData["materialType"] == "badge"){
                    itemDes.text = string.Format(SDGameManager.T("MaterialBadgeDesText"), currRarity);
                }
                //五种宝石碎片的特殊描述
                if( equipItem.itemId >= 10068 && equipItem.itemId <= 10072){
                    itemDes.text = PersistentSingleton<SDDataManager>.Instance.getFiveRareKnightStoneDes(equipItem.itemId);
                }
                // The frame uses equipItem.itemRarity, not the rarity column read above.
                frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.equipFrameSps[equipItem.itemRarity - 1];
                break;
            }
        }
        refreshBtnStates();
    }

    /// <summary>
    /// Updates only the button that matches the payment type. A sold item hides that button, and an
    /// unsold one shows it with its price. The other button keeps the state set by
    /// initStoreItemDetail.
    /// </summary>
    public void refreshBtnStates(){
        //药水和材料类型取消gem购买功能
        if(equipItem.type == SDConstants.ForgeType.Potion || equipItem.type == SDConstants.ForgeType.Material){
            if (equipItem.isSold)
            {
                buyBtn.gameObject.SetActive(false);
            }
            else
            {
              
                buyBtn.gameObject.SetActive(true);
                buyPriceText.text = string.Empty + equipItem.buyPrice;
            }
        }else{
            if(equipItem.isSold){
                buyGemBtn.gameObject.SetActive(false);
            }else{
                buyGemBtn.gameObject.SetActive(true);
                buyGemPriceText.text = string.Empty + equipItem.buyGemPrice;
            }
        }
    }

    /// <summary>
    /// Both payment paths first check the balance and then let equipItem perform the purchase.
    /// </summary>
    public void buyBtnTapped() 
    {
        //判断类型是药水或者材料时，用金币购买;其余类型用gem购买
        if (equipItem.type == SDConstants.ForgeType.Potion || equipItem.type == SDConstants.ForgeType.Material)
        {
            // The check uses >=, so a balance exactly equal to the price is enough.
            if ( PersistentSingleton<SDDataManager>.Instance.GetCoin() >= equipItem.buyPrice)
            {
                
                // The purchase itself is handled by the slot item. Closing afterwards makes the
                // panel reload the slot's sold state.
                equipItem.buyBtnTapped();
                closeBtnTapped();
                
            }
            else
            {

                string tempStr = SDGameManager.T("CoinsNotEnough");
                SLPopoutController.CreatePopoutMessage(tempStr, 901, null);

            }
        }
        else
        {
            if (PersistentSingleton<SDDataManager>.Instance.GetGem() >= equipItem.buyGemPrice)
            {
               
                equipItem.buyBtnTapped();
                closeBtnTapped();
                
            }
            else
            {

                string tempStr = SDGameManager.T("DiamondNotEnough");
                // When gems are short, the player is sent to the gem store and the message popup
                // is then shown.
                PersistentSingleton<SDGameManager>.Instance.goToStore(playerInfoController);
                SLPopoutController.CreatePopoutMessage(tempStr, 901, null);

            }
        }
    }

    /// <summary>
    /// Fades this popup out and has the panel rebuild every slot view from the stored goods.
    /// </summary>
    public void closeBtnTapped()
    {
        
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(transform);
        storePanel.updateGoods();
    }

}
