/*
 * Manages a locked bag row that can be bought with coins. showUnlockItems shows the unlock
 * background and button and sets a price from the item count. unlockBtnTapped checks the coin
 * balance, raises the unlocked count for this row's item type, subtracts the price, and rebuilds
 * the parent RTBagPanel. If coins fall short, it only shows a message.
 */
using UnityEngine;
using UnityEngine.UI;

public class RTSingleBagGroup : MonoBehaviour
{

    public Image unlockBgImage;
    public Transform unlockBtn;
    public Text priceText;
    public int unlockPrice;
    public SDConstants.UnlockItemType type;
    public Image[] bgImages;

    // Use this for initialization
    void Start()
    {

    }

    public void unlockBtnTapped()
    {
        // The balance must be at least the price; otherwise nothing changes.
        if (PersistentSingleton<SDDataManager>.Instance.GetCoin() >= unlockPrice)
        {
            if (type == SDConstants.UnlockItemType.Handheld)
            {
                PersistentSingleton<SDDataManager>.Instance.addHandheldUnlockedNum();
            }
            else if (type == SDConstants.UnlockItemType.Armor)
            {
                PersistentSingleton<SDDataManager>.Instance.addArmorUnlockedNum();
            }
            else if (type == SDConstants.UnlockItemType.Stone)
            {
                PersistentSingleton<SDDataManager>.Instance.addStoneUnlockedNum();
            }
            else if (type == SDConstants.UnlockItemType.Potion)
            {
                PersistentSingleton<SDDataManager>.Instance.addPotionUnlockedNum();

            }
            else if (type == SDConstants.UnlockItemType.Material)
            {
                PersistentSingleton<SDDataManager>.Instance.addMaterialUnlockedNum();
            }
            // Coins are taken after the unlocked count is raised.
            PersistentSingleton<SDDataManager>.Instance.SubCoin(unlockPrice);

            // Requires an RTBagPanel on this object or an ancestor; the rebuild refreshes the
            // whole bag.
            RTBagPanel bagPanel = GetComponentInParent<RTBagPanel>();
            bagPanel.initBagPanel();
            string alertString = SDGameManager.T("UnlockSuccess");
            SLPopoutController.CreatePopoutMessage(alertString, 901, null);
        }
        else
        {
            string alertString = SDGameManager.T("CoinsNotEnough");
            SLPopoutController.CreatePopoutMessage(alertString, 901, null);
        }

    }
    public void showUnlockItems(int num)
    {
        unlockBgImage.gameObject.SetActive(true);
        unlockBtn.gameObject.SetActive(true);
        unlockPrice = getUnlockPrice(num);
        priceText.text = string.Empty + new Number(unlockPrice) + string.Empty;
    }
    public void hideBgImage()
    {
        for (int i = 0; i < bgImages.Length; i++)
        {
            // Every background image gets the sprite loaded from Sprites/empty.
            bgImages[i].sprite = Resources.Load<Sprite>("Sprites/empty");
        }
    }
    public void hideUnlockItems()
    {
        unlockBgImage.gameObject.SetActive(false);
        unlockBtn.gameObject.SetActive(false);
    }

    public int getUnlockPrice(int num)
    {
        // The price rises by 40000 for every 4 items beyond bagItemsStartNum, using integer
        // division. At the start count it is 40000, three items later it is still 40000, and four
        // items later it is 80000.
        int value = ((num - SDConstants.bagItemsStartNum) / 4 + 1) * 40000;
        return value;
    }
}
