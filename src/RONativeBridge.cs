using UnityEngine;

/// <summary>
/// The game's bridge to the device's native side: a call names a native method and passes one
/// string, and the native side answers with a string. "systemLanguage" is answered from the
/// device's language setting: "ct" for Traditional Chinese, "cn" for Chinese or Simplified
/// Chinese, "en" for any other language. Any other method is logged and answered with an empty
/// string.
/// </summary>
public class RONativeBridge
{
	private static RONativeBridge _instance;

	public static RONativeBridge Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new RONativeBridge();
			}
			return _instance;
		}
	}

	public string CallFromUnity(string method, string arg)
	{
		if (method == "systemLanguage")
		{
			return getSystemLanguage();
		}
		Debug.Log("RONativeBridge: no native answer for " + method + "(" + arg + ")");
		return string.Empty;
	}

	private string getSystemLanguage()
	{
		SystemLanguage language = Application.systemLanguage;
		if (language == SystemLanguage.ChineseTraditional)
		{
			return "ct";
		}
		if (language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified)
		{
			return "cn";
		}
		return "en";
	}
}
