/*
 * Shows the invite dot from server data. CheckRedDot queries the LeanCloud "gameData" row for the
 * logged-in user, and the callback stores its invite count and raises a flag. Update then shows
 * the dot when the flag is set, the debug invite switch is on and fewer than five invites are
 * recorded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameDataEditor;
using LeanCloud;

public class RTReddotInvite : RTBasicRedDotController
{    
	public RTSaveManager saveManager;

	private bool showReddotFlag;
	private int inviteNum;
	    
	public override void CheckRedDot()
    {
		hideRedDot();
		if (saveManager.isPlayerLogin()) {
			AVQuery<AVObject> query = new AVQuery<AVObject> ("gameData")
				.WhereEqualTo ("userName", saveManager.getUserUniqId());
			try {
				// The callback only writes fields, and the dot itself is shown later from Update.
				query.FindAsync().ContinueWith (t => {
					if (t.IsCanceled || t.IsFaulted) {
						return;
					}

					IEnumerable<AVObject> datas = t.Result;
					if (datas != null) {
						IEnumerator<AVObject> enumerator = datas.GetEnumerator ();
						enumerator.MoveNext ();
						AVObject data = enumerator.Current;
						if (data != null) {
							inviteNum = data.Get<int> ("inviteCodeNum");
							showReddotFlag = true;
						}
					}
				});
			} catch(AVException){
				
			}
		}
    }

	void Update(){
		if (showReddotFlag) {
			if (PersistentSingleton<SDGameManager> .Instance.DEBUG_SHOW_INVITE) {
				if (inviteNum < 5) {
					showReddotFlag=false;
					showRedDot ();
				}
			}
		}
	}
}
