/*
 * Each public submit method passes its own name as the type. summbit then calls the activity
 * method of that name with the server id, role id, role name and role creation time.
 */
using UnityEngine;

/// <summary>
/// Reports role events to the OBMELIO channel through the current activity. Other channels send
/// nothing.
/// </summary>
public class RTSubmitController : PersistentSingleton<RTSubmitController>  {
	
	private AndroidJavaObject m_ANObj = null;

	public void enterGameSubmit() {
		summbit ("enterGameSubmit");
	}
	
	public void createRoleSubmit() {
		// The creation time is stamped before sending, so the reported time is the moment of role
		// creation.
		PersistentSingleton<SDDataManager>.Instance.playerData.roleCreateUnixTime = getCurrUnixTime() ;
		summbit ("createRoleSubmit");
	}
	
	public void crossDimensionSubmit() {
		summbit ("crossDimensionSubmit");
	}
	
	public void exitGameSubmit() {
		summbit ("exitGameSubmit");
	}

	public void summbit(string type) {
		if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO && InitGP ())
		{
			string p_serverId =  string.Empty +  PersistentSingleton<SDDataManager>.Instance.GetDimension();
			string p_roleId =  PersistentSingleton<SDDataManager>.Instance.playerData.ZYAccount;
			string p_roleName =  PersistentSingleton<SDDataManager>.Instance.playerData.kingdomName;
			// Events sent before the role has both an id and a name are dropped.
			if (p_roleId == string.Empty || p_roleName == string.Empty) {
				Debug.Log("Nora 角色没有创建完") ;
				return ;
			}
			// A role with no stored time gets the current time. That time is saved on playerData
			// and reused by later events.
			if (PersistentSingleton<SDDataManager>.Instance.playerData.roleCreateUnixTime == string.Empty || PersistentSingleton<SDDataManager>.Instance.playerData.roleCreateUnixTime.Length < 1) {
				PersistentSingleton<SDDataManager>.Instance.playerData.roleCreateUnixTime = getCurrUnixTime() ;
			}
			string p_roleCTime = PersistentSingleton<SDDataManager>.Instance.playerData.roleCreateUnixTime;
			m_ANObj.Call (type, new object[] { p_serverId ,p_roleId, p_roleName, p_roleCTime});
		}
	}
	
	public string getCurrUnixTime() {
		// 返回当前时间
		long currentTimeStamp  = (System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000000;
		return string.Empty + currentTimeStamp ;
	}

	/// <summary>
	/// Caches the activity on first success. After a throw or a null result it returns false, and a
	/// later call retries.
	/// </summary>
	private bool InitGP ()
	{
		if (m_ANObj == null) {
			try {
				Debug.Log ("Nora Init GP......") ;
				AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				m_ANObj = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			} catch {
				Debug.Log ("Nora Init GP Fail") ;
				return false ;
			}
		}
		
		if (m_ANObj == null) {
			Debug.Log ("Nora Init GP Not Found") ;
			return false ;
		}
		return true ;
	}
}
