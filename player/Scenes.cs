using System;
using UnityEngine.Host;

namespace GamePlayer
{
	/// <summary>
	/// The scene list, as the build settings and the scenes would hold it: each scene the game loads by
	/// name, with the game components at its root and the few serialized values a job needs that no
	/// code sets. Everything else a scene holds is filled in by the engine stand-in (placeholders).
	/// </summary>
	public static class Scenes
	{
		public const string Splash = "Splash";

		public static void Register(string channel)
		{
			Engine.RegisterScene(new SceneDefinition(Splash, typeof(SplashScene)));
			var channelType = (SDConstants.ChannelType)Enum.Parse(typeof(SDConstants.ChannelType), channel);
			Engine.RegisterScene(new SceneDefinition("Open", typeof(RTStartScene), typeof(SDDataManager), typeof(SDGameManager),
					typeof(UIEffectManager), typeof(SLEffectManager), typeof(RTTimeManager))
				.Set<SDGameManager>(gm => gm.channelType = channelType)
				.Array<SLEffectManager>("equipFrameSps", 5)
				.Array<SLEffectManager>("storeItemBgSps", 2)
				.Array<SLEffectManager>("rarityFrameSps", 5)
				.Array<SLEffectManager>("rarityBigFrameSps", 5)
				.Array<SLEffectManager>("careerIconSps", 9)
				.Array<SLEffectManager>("careerRareTagSps", 4)
				.Array<SLEffectManager>("heroDetailFrameSps", 5)
				.Array<SLEffectManager>("heroStatusSps", 5));
			Engine.RegisterScene(new SceneDefinition("HomeScene"));
			Engine.RegisterScene(new SceneDefinition("GameScene"));
		}
	}
}
