/*
 * Starts an in-app purchase for a product id once two build switches allow it. On the OBMELIO
 * channel, BuyProductID only asks RTObmeLioPay for an order id. Update then watches that
 * singleton's flagRequestOrderId and, once it is set, calls the activity's onPay with the product,
 * the order id and the role details. On other channels, onPay is called at once with just the
 * product id.
 */
using UnityEngine;
	
/// <summary>
/// Sends purchase requests either to the OBMELIO order flow or straight to the activity's onPay.
/// </summary>
public class RTIPAManager : MonoBehaviour {

	private AndroidJavaObject m_ANObj = null;

	public void BuyProductID (string productId)
	{
		// DEBUG_SKIP_ADS_AND_PAY is checked first, so it wins over DEBUG_ENBLE_PAY. Each check
		// shows its own message and stops the purchase.
		if (PersistentSingleton<SDGameManager>.Instance.DEBUG_SKIP_ADS_AND_PAY) {
			string str = SDGameManager.T ("该版本无法使用");
			SLPopoutController.CreatePopoutMessage (str, 901, null);
			return ;
		}
		if (!PersistentSingleton<SDGameManager>.Instance.DEBUG_ENBLE_PAY) {
			string str = SDGameManager.T ("该版本暂时无法使用");
			SLPopoutController.CreatePopoutMessage (str, 901, null);
			return ;
		}
			if (!InitIPA ())
			return;


			// OBMELIO payment takes two steps. This call requests an order id, and Update sends
			// onPay once RTObmeLioPay raises flagRequestOrderId.
			if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO) {
				PersistentSingleton<RTObmeLioPay>.Instance.p_productId = productId ;
				PersistentSingleton<RTObmeLioPay>.Instance.requestOrderID (PersistentSingleton<RTObmeLioPay>.Instance.p_userId, productId);
			} else {
			m_ANObj.Call ("onPay", new object[] { productId });
			}

			Debug.Log ("Nora BuyProductID processing:" + productId);

	}

	public void Update () {

		// The flag is cleared before anything else, so one order id leads to at most one onPay
		// call, even when the activity lookup fails.
		if (PersistentSingleton<RTObmeLioPay>.Instance.flagRequestOrderId) {
			PersistentSingleton<RTObmeLioPay>.Instance.flagRequestOrderId = false ;
			if (InitIPA () && PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
			{
				// The server id is the dimension as text; for example, dimension 3 gives "3".
				string p_serverId =  string.Empty +  PersistentSingleton<SDDataManager>.Instance.GetDimension();
				string p_roleId =  PersistentSingleton<SDDataManager>.Instance.playerData.ZYAccount;
				string p_roleName =  PersistentSingleton<SDDataManager>.Instance.playerData.kingdomName;
				m_ANObj.Call ("onPay", new object[] { PersistentSingleton<RTObmeLioPay>.Instance.p_productId ,PersistentSingleton<RTObmeLioPay>.Instance.p_oderId, p_serverId, p_roleId, p_roleName});
			}
		}
	}

	/// <summary>
	/// Caches the activity on first success. After a failure, a later call retries the lookup.
	/// </summary>
	private bool InitIPA ()
	{
			if (m_ANObj == null) {
				try {
					Debug.Log ("Nora Init IPA......") ;
                    AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
                    m_ANObj = jc.GetStatic<AndroidJavaObject> ("currentActivity");
				} catch {
					Debug.Log ("Nora Init IPA Fail") ;
					return false ;
				}
			}
		
			if (m_ANObj == null) {
				Debug.Log ("Nora Init IPA Not Found") ;
				return false ;
			}
		return true ;
	}
}
