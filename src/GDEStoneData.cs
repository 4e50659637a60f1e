/*
 * Exposes a saved stone stack as int properties, each read and written through GDERecord's GetInt
 * and SetInt under a key equal to the property's name.
 */
namespace GameDataEditor
{
	/// <summary>One stack of stones (rings) in the bag.</summary>
	public class GDEStoneData : GDERecord
	{
		/// <summary>
		/// Passes the caller's key with the fixed type name "Stone" to the base.
		/// </summary>
		public GDEStoneData(string key) : base(key, "Stone")
		{
		}

		public int id { get { return GetInt("id"); } set { SetInt("id", value); } }
		public int lv { get { return GetInt("lv"); } set { SetInt("lv", value); } }
		public int upLv { get { return GetInt("upLv"); } set { SetInt("upLv", value); } }
		public int num { get { return GetInt("num"); } set { SetInt("num", value); } }
		public int index { get { return GetInt("index"); } set { SetInt("index", value); } }
		public int stoneType { get { return GetInt("stoneType"); } set { SetInt("stoneType", value); } }
	}
}
