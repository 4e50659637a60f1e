// Stand-in for the Android ad SDK's Unity types (namespace LTUnityPlugin) that RTAdsInit names: the
// SDK object (a field type only) and the video-ad listener its CallbackExample derives from. Ads are
// played by the Android activity stand-in (stubs/Android), which answers through ALI_AdsComplete.
namespace LTUnityPlugin
{
	public class AndroidAdSdk
	{
	}

	public class AndroidVideoAdListener
	{
		public AndroidVideoAdListener() { }
	}
}
