/*
 * Three ints and one bool, each a pass-through to GetInt, GetBool or their setters under a string
 * equal to the property name.
 */
namespace GameDataEditor
{
	/// <summary>One stack of potions in the bag.</summary>
	public class GDEPotionData : GDERecord
	{
		public GDEPotionData(string key) : base(key, "Potion")
		{
		}

		public int id { get { return GetInt("id"); } set { SetInt("id", value); } }
		public int num { get { return GetInt("num"); } set { SetInt("num", value); } }
		public int index { get { return GetInt("index"); } set { SetInt("index", value); } }
		/// <summary>
		/// canUseInGame is a stored flag on this stack, not worked out from id in this class.
		/// </summary>
		public bool canUseInGame { get { return GetBool("canUseInGame"); } set { SetBool("canUseInGame", value); } }
	}
}
