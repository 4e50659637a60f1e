namespace GameDataEditor
{
	/// <summary>One NPC of the congress: its mission state and target.</summary>
	public class GDENpcData : GDERecord
	{
		public GDENpcData(string key) : base(key, "Npc")
		{
		}

		public int state { get { return GetInt("state"); } set { SetInt("state", value); } }
		public int targetId { get { return GetInt("targetId"); } set { SetInt("targetId", value); } }
	}
}
