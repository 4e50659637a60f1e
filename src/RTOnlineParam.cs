/*
 * Shows or hides its own GameObject from a remote switch. Start calls refreshState only on
 * channels other than OFFICIAL and OBMELIO. Below the level threshold, refreshState applies
 * defaultShowState. Above it on TAPTAP, it either follows DEBUG_ENBLE_PAY for paramIndex 1 or
 * starts checkTapTap, which posts the channel details to a parameter service and reads key1 to
 * key3 from the JSON reply. paramIndex picks which key controls this object.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class RTOnlineParam : MonoBehaviour {

	/// <summary>
	/// Selects the key by 0, 1 or 2. Any other value leaves the object unchanged after a successful
	/// reply.
	/// </summary>
	public int paramIndex ;
	public bool forceToShow = false ;
	/// <summary>
	/// Applied below the threshold and on any unusable reply or exception.
	/// </summary>
	public bool defaultShowState = true ;

	// Use this for initialization
	void Start () {
		if (PersistentSingleton<SDGameManager>.Instance.channelType != SDConstants.ChannelType.OFFICIAL && PersistentSingleton<SDGameManager>.Instance.channelType != SDConstants.ChannelType.OBMELIO ) {
			refreshState ();
		}
	}


	
	public void refreshState () {

		int maxLevel = PersistentSingleton<SDDataManager>.Instance.GetMaxPassLevel() ;
		int dim = PersistentSingleton<SDDataManager>.Instance.GetDimension () ;
		// Remote switches apply only after passing level 20, or at any level once dim > 0. For
		// OBMELIO the threshold is -1, so the level check passes whenever maxLevel >= -1.
		int level = 20 ;
		if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO) {
			level = -1 ;
		}
		// With TAPTAP, maxLevel 25 and dim 0, 25 >= 20, so the remote path runs. With maxLevel 10
		// and dim 0, the default state is applied. Past the threshold on a channel other than
		// TAPTAP, nothing here changes the object.
		if (maxLevel >= level || dim > 0) {
			if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.TAPTAP) {
				if (paramIndex == 1) {
					transform.gameObject.SetActive (PersistentSingleton<SDGameManager>.Instance.DEBUG_ENBLE_PAY);
				} else {
					StartCoroutine (checkTapTap ());                
				}
			}
		}else{
			transform.gameObject.SetActive (defaultShowState);
		}
	}
	IEnumerator  check( ) {
		HttpClient.HttpClients httpClient = new HttpClient.HttpClients ();
		Dictionary<string,string> data = new Dictionary<string,string> ();
		data.Add ("appName", "infiniteknights");
		data.Add ("platform", "ios");
		data.Add ("language", "chinese");
		data.Add ("channel", "ios");

		try {
			HttpClient.ResultResponse resultResponse =  httpClient.OpenPostUrl("http://203.0.113.10:8080/gamestudio/params/cross", null, data);
			JsonData webData = JsonMapper.ToObject(resultResponse.GetContent("utf-8").ToString());
			if (webData != null && webData["resultCode"] != null )
			{
				int resultCode = int.Parse(webData["resultCode"].ToJson());
				if(resultCode == 0 && webData["key1"] != null && webData["key2"] != null && webData["key3"] != null)
				{
					string key1 = "" + webData["key1"] ;
					string key2 = "" + webData["key2"] ;
					string key3 = "" + webData["key3"] ;

					if (paramIndex == 0 ) {
						if (key1 == "ON") {
							transform.transform.gameObject.SetActive (true);
						} else {
							transform.transform.gameObject.SetActive (false);
						}
					}

					if (paramIndex == 1 ) {
						if (key2 == "ON") {
							transform.transform.gameObject.SetActive (true);
						} else {
							transform.transform.gameObject.SetActive (false);
						}
					}

					if (paramIndex == 2 ) {
						if (key3 == "ON") {
							transform.transform.gameObject.SetActive (true);
						} else {
							transform.transform.gameObject.SetActive (false);
						}
					}
				}else{
					transform.transform.gameObject.SetActive (defaultShowState);
				}
				Debug.Log ("Ivan 返回数据 resultCode " + resultCode);
			} else {
				transform.transform.gameObject.SetActive (defaultShowState);
			}
		}catch(System.Exception)
		{
			Debug.Log("Ivan catch exception param");
			transform.transform.gameObject.SetActive (defaultShowState);
		}
		yield	return null;
	}


	/// <summary>
	/// The body has one yield, at the end, so the request and every SetActive call happen in the
	/// coroutine's first step.
	/// </summary>
	IEnumerator  checkTapTap( ) {
		HttpClient.HttpClients httpClient = new HttpClient.HttpClients ();
		Dictionary<string,string> data = new Dictionary<string,string> ();
		data.Add ("appName", "infiniteknights");
		data.Add ("platform", "android");
		data.Add ("language", "chinese");
		data.Add ("channel", "official_taptap");

		try {
			HttpClient.ResultResponse resultResponse =  httpClient.OpenPostUrl("http://203.0.113.10:8080/gamestudio/params/cross", null, data);
			JsonData webData = JsonMapper.ToObject(resultResponse.GetContent("utf-8").ToString());
			if (webData != null && webData["resultCode"] != null )
			{
				// resultCode is parsed from its JSON text, so a numeric 0 gives "0" and parses. A
				// value that is not an integer makes int.Parse throw and lands in the catch.
				int resultCode = int.Parse(webData["resultCode"].ToJson());
				if(resultCode == 0 && webData["key1"] != null && webData["key2"] != null && webData["key3"] != null){
					// The locals are crossed: key2 holds the reply's key3, and key3 holds key2. In
					// effect, paramIndex 0 reads key1, paramIndex 1 reads the reply's key2 and
					// paramIndex 2 reads key3. A key turns the object on only when its text is
					// exactly ON.
					string key1 = "" + webData["key1"] ;
					string key2 = "" + webData["key3"] ;
					string key3 = "" + webData["key2"] ;

					if (paramIndex == 0 ) {
						if (key1 == "ON") {
							transform.transform.gameObject.SetActive (true);
						} else {
							transform.transform.gameObject.SetActive (false);
						}
					}

					if (paramIndex == 1 ) {
						if (key3 == "ON") {
							transform.transform.gameObject.SetActive (true);
						} else {
							transform.transform.gameObject.SetActive (false);
						}
					}

					if (paramIndex == 2 ) {
						if (key2 == "ON") {
							transform.transform.gameObject.SetActive (true);
						} else {
							transform.transform.gameObject.SetActive (false);
						}
					}
				}else{
					transform.transform.gameObject.SetActive (defaultShowState);
				}
				Debug.Log ("Ivan 返回数据 resultCode " + resultCode);
			} else {
				transform.transform.gameObject.SetActive (defaultShowState);
			}
		}catch(System.Exception)
		{
			// Any exception, from the request or from parsing, falls back to defaultShowState.
			transform.transform.gameObject.SetActive (defaultShowState);
		}
		yield	return null;
	}
}
