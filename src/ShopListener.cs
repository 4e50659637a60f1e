using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bridge between the billing service and the in-purchase store. GetPrice gives the store's
/// localized price of a product by its index in the store's product list (null while the store has
/// not reported it), and PaySuccess grants a paid product, given by its SDConstants product id, through
/// the success handlers of the purchase panel of the current channel. No billing service can be
/// had here, so no price is ever reported and only an explicit PaySuccess call grants a purchase.
/// </summary>
public class ShopListener : MonoBehaviour
{
	/// <summary>
	/// The product list as the purchase panel indexes it: 0-2 the first gem packs, 3 the VIP
	/// subscription, 4-6 the three novice gifts (4 + NovinceGiftType), then the rest of the catalogue.
	/// </summary>
	private static readonly string[] products = new string[]
	{
		SDConstants.product_1,
		SDConstants.product_2,
		SDConstants.product_3,
		SDConstants.product_7,
		SDConstants.product_4,
		SDConstants.product_5,
		SDConstants.product_6,
		SDConstants.product_10,
		SDConstants.product_11,
		SDConstants.product_12,
		SDConstants.product_13,
		SDConstants.product_14,
		SDConstants.product_15,
		SDConstants.product_16,
		SDConstants.product_17
	};

	/// <summary>
	/// Prices by product id, as the billing service reports them with its product details.
	/// </summary>
	private Dictionary<string, string> prices = new Dictionary<string, string>();

	private void Start()
	{
	}

	public string GetPrice(int productIndex)
	{
		if (productIndex < 0 || productIndex >= products.Length)
		{
			return null;
		}
		string price;
		if (this.prices.TryGetValue(products[productIndex], out price))
		{
			return price;
		}
		return null;
	}

	/// <summary>
	/// Grants one paid product. The novice gift products set the panel's gift type first, since its
	/// handler pays the coins of that type. An unknown id grants nothing.
	/// </summary>
	public void PaySuccess(string productId)
	{
		Debug.Log("ShopListener PaySuccess:" + productId);
		RTPurchasePanel panel = this.getPurchasePanel();
		if (panel == null)
		{
			Debug.Log("ShopListener: no purchase panel to deliver " + productId);
			return;
		}
		if (productId == SDConstants.product_1)
		{
			panel.buyGem50Success();
		}
		else if (productId == SDConstants.product_2)
		{
			panel.buyGem300Success();
		}
		else if (productId == SDConstants.product_3)
		{
			panel.buyGem800Success();
		}
		else if (productId == SDConstants.product_4)
		{
			panel.giftType = SDConstants.NovinceGiftType.NovinceGiftType1;
			panel.purchaseNoviceGiftSuccess();
		}
		else if (productId == SDConstants.product_5)
		{
			panel.giftType = SDConstants.NovinceGiftType.NovinceGiftType2;
			panel.purchaseNoviceGiftSuccess();
		}
		else if (productId == SDConstants.product_6)
		{
			panel.giftType = SDConstants.NovinceGiftType.NovinceGiftType3;
			panel.purchaseNoviceGiftSuccess();
		}
		else if (productId == SDConstants.product_7)
		{
			panel.purchaseVipSuccess();
		}
		else if (productId == SDConstants.product_10)
		{
			panel.buyDoubleCoinSuccess();
		}
		else if (productId == SDConstants.product_11)
		{
			panel.buyFondSuccess();
		}
		else if (productId == SDConstants.product_12)
		{
			panel.buySummonSuccess();
		}
		else if (productId == SDConstants.product_13)
		{
			panel.purchaseDailyNoviceGiftSuccess();
		}
		else if (productId == SDConstants.product_14)
		{
			panel.buyGem68Success();
		}
		else if (productId == SDConstants.product_15)
		{
			panel.buyGem98Success();
		}
		else if (productId == SDConstants.product_16)
		{
			panel.buyGem328Success();
		}
		else if (productId == SDConstants.product_17)
		{
			panel.buyGem648Success();
		}
		else
		{
			Debug.Log("ShopListener: unknown product " + productId);
		}
	}

	/// <summary>
	/// The panel of the channel, as SDGameManager.goToStore picks it; else the panel above this
	/// listener.
	/// </summary>
	private RTPurchasePanel getPurchasePanel()
	{
		SDGameManager gameManager = PersistentSingleton<SDGameManager>.Instance;
		RTPurchasePanel panel = gameManager.inPurchaseStorePanelOfficial;
		if (gameManager.channelType == SDConstants.ChannelType.IOS)
		{
			panel = gameManager.inPurchaseStorePanelIOS;
		}
		else if (gameManager.channelType == SDConstants.ChannelType.GP)
		{
			panel = gameManager.inPurchaseStorePanelGP;
		}
		else if (gameManager.channelType == SDConstants.ChannelType.ADSONLY)
		{
			panel = gameManager.inPurchaseStorePanelAdsOnly;
		}
		if (panel == null)
		{
			panel = base.GetComponentInParent<RTPurchasePanel>();
		}
		return panel;
	}
}
