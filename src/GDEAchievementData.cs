namespace GameDataEditor
{
	/// <summary>One achievement and whether its reward was received.</summary>
	public class GDEAchievementData : GDERecord
	{
		public GDEAchievementData(string key) : base(key, "Achievement")
		{
		}

		public int id { get { return GetInt("id"); } set { SetInt("id", value); } }
		public bool isRewardReceived { get { return GetBool("isRewardReceived"); } set { SetBool("isRewardReceived", value); } }
	}
}
