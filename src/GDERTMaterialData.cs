namespace GameDataEditor
{
	/// <summary>One stack of a material, by material id.</summary>
	public class GDERTMaterialData : GDERecord
	{
		public GDERTMaterialData(string key) : base(key, "RTMaterial")
		{
		}

		public int id { get { return GetInt("id"); } set { SetInt("id", value); } }
		public int num { get { return GetInt("num"); } set { SetInt("num", value); } }
	}
}
