// Stand-in for LeanCloud's service calls (namespace LeanCloud): AVCloud's SMS codes (a code is kept
// for the phone in leancloud.json, class "_SmsCode", and printed to the log instead of being texted;
// only the last code sent to that phone verifies), AVClient's request log, and the import-only
// namespace LeanCloud.Storage.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;
using UnityEngine.Host;

namespace LeanCloud
{
	public static class AVCloud
	{
		internal const string SmsClass = "_SmsCode";

		/// <summary>Makes a 6-digit code for the phone, keeps it (replacing the one before) and logs it.</summary>
		public static Task RequestSMSCodeAsync(string mobilePhoneNumber)
		{
			return CloudStore.Run(() =>
			{
				string phone = mobilePhoneNumber?.Trim();
				if (string.IsNullOrEmpty(phone)) throw new AVException(127, "Invalid mobile phone number.");
				string code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
				CloudStore.Locked(classes =>
				{
					Dictionary<string, object> record = null;
					if (classes.TryGetValue(SmsClass, out List<Dictionary<string, object>> records))
						record = records.Find(r => r.TryGetValue("mobilePhoneNumber", out object p) && CloudStore.ValuesEqual(p, phone));
					if (record == null)
					{
						CloudStore.Insert(classes, SmsClass, new Dictionary<string, object> { { "mobilePhoneNumber", phone }, { "code", code } });
					}
					else
					{
						record["code"] = code;
						record["updatedAt"] = DateTime.UtcNow.ToString(CloudStore.DateFormat, System.Globalization.CultureInfo.InvariantCulture);
					}
					return (0, true);
				});
				AVClient.Trace("LeanCloud requestSmsCode " + phone);
				UnityEngine.Debug.Log("LeanCloud SMS code for " + phone + ": " + code);
			});
		}

		/// <summary>
		/// True for the last code sent to the phone. Any other code fails the task with error 603, as the
		/// service answers a wrong code with an error rather than with false.
		/// </summary>
		public static Task<bool> VerifySmsCodeAsync(string code, string mobilePhoneNumber)
		{
			return CloudStore.Run(() =>
			{
				string phone = mobilePhoneNumber?.Trim();
				var where = new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>("mobilePhoneNumber", phone) };
				List<Dictionary<string, object>> found = CloudStore.Find(SmsClass, where);
				object sent = null;
				if (found.Count > 0) found[0].TryGetValue("code", out sent);
				bool ok = sent is string s && code != null && s == code.Trim();
				AVClient.Trace("LeanCloud verifySmsCode " + phone + ": " + (ok ? "valid" : "invalid"));
				if (!ok) throw new AVException(603, "Invalid SMS code.");
				return true;
			});
		}
	}

	public static class AVClient
	{
		private static Action<string> s_HttpLog;
		private static bool s_Hooked;

		/// <summary>Keeps the logger; each store operation is reported through it.</summary>
		public static void HttpLog(Action<string> trace)
		{
			s_HttpLog = trace;
			if (!s_Hooked)
			{
				s_Hooked = true;
				Engine.ResetHooks += Clear;
			}
		}

		private static void Clear()
		{
			s_HttpLog = null;
			s_Hooked = false;
			Engine.ResetHooks -= Clear;
		}

		internal static void Trace(string message)
		{
			s_HttpLog?.Invoke(message);
		}
	}
}

namespace LeanCloud.Storage
{
	internal static class NamespaceMarker { }
}
