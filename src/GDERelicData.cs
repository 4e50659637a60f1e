namespace GameDataEditor
{
	/// <summary>One relic of the elf store and whether it is owned.</summary>
	public class GDERelicData : GDERecord
	{
		public GDERelicData(string key) : base(key, "Relic")
		{
		}

		public int id { get { return GetInt("id"); } set { SetInt("id", value); } }
		public bool isOwned { get { return GetBool("isOwned"); } set { SetBool("isOwned", value); } }
	}
}
