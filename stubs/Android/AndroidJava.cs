// Stand-in for the engine's Android bridge (AndroidJavaClass / AndroidJavaObject) and the device
// behind it: the Unity activity with its channel SDKs (login, permissions, ads, pay, redeem, share,
// role submits). Each call is logged and answered through the game's own callback method, found by
// name on the loaded behaviours as UnitySendMessage would, at the start of the next frame: a login
// succeeds with the local user id (setting GAME_USER_ID), a permission is granted, an ad is ready and
// plays to its end, a payment stays unpaid (no callback), a redeem code is refused.
using System;
using System.Linq;
using UnityEngine.Host;

namespace UnityEngine
{
	public class AndroidJavaClass
	{
		private readonly string m_ClassName;

		public AndroidJavaClass(string className) { m_ClassName = className; }

		/// <summary>Only UnityPlayer.currentActivity exists on this device.</summary>
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(FieldType) == typeof(AndroidJavaObject))
				return (FieldType)(object)AndroidJavaObject.s_Activity;
			throw new InvalidOperationException("Android: no static field " + m_ClassName + "." + fieldName);
		}
	}

	public class AndroidJavaObject
	{
		internal static readonly AndroidJavaObject s_Activity = new AndroidJavaObject();

		private AndroidJavaObject() { }

		/// <summary>The signed-in user of the channel SDK: the setting GAME_USER_ID, default "local-user".</summary>
		internal static string UserId
		{
			get
			{
				string id = Environment.GetEnvironmentVariable("GAME_USER_ID");
				return string.IsNullOrEmpty(id) ? "local-user" : id;
			}
		}

		public void Call(string methodName, params object[] args)
		{
			Debug.Log("Android: " + methodName + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a?.ToString() ?? "null")) + ")");
			switch (methodName)
			{
				case "loginBtnTapped":
					Engine.SendMessageToGame("ZYLoginSuccess", UserId);
					Engine.SendMessageToGame("LoginSuccess", string.Empty);
					break;
				case "checkPermission":
					Engine.SendMessageToGame("CheckPermissionSuccess", string.Empty);
					break;
				case "CheckVideoAdsReady":
					Engine.SendMessageToGame("ALI_SetVideoAdsReady", string.Empty);
					break;
				case "ShowVideoAds":
					Engine.SendMessageToGame("ALI_AdsComplete", string.Empty);
					break;
				case "checkRedeem":
					Engine.SendMessageToGame("CheckRedeemFail", string.Empty);
					break;
				// onPay: the payment stays unpaid, so no success callback comes. ShowInsertAds (no
				// callback in the game), exitZY, ShareApp and the role submits are only logged.
			}
		}
	}
}
