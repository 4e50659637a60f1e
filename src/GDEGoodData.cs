namespace GameDataEditor
{
	/// <summary>One store slot: the item id, its kind and whether it was sold.</summary>
	public class GDEGoodData : GDERecord
	{
		public GDEGoodData(string key) : base(key, "Good")
		{
		}

		public int id { get { return GetInt("id"); } set { SetInt("id", value); } }
		public int goodType { get { return GetInt("goodType"); } set { SetInt("goodType", value); } }
		public bool isSold { get { return GetBool("isSold"); } set { SetBool("isSold", value); } }
	}
}
