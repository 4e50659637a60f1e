/*
 * Same six-field shape as the armour stack, with handheldType in place of armorType; each property
 * passes straight to GetInt or SetInt.
 */
namespace GameDataEditor
{
	/// <summary>One stack of handheld weapons or shields in the bag.</summary>
	public class GDEHandheldData : GDERecord
	{
		public GDEHandheldData(string key) : base(key, "Handheld")
		{
		}

		public int id { get { return GetInt("id"); } set { SetInt("id", value); } }
		public int lv { get { return GetInt("lv"); } set { SetInt("lv", value); } }
		public int upLv { get { return GetInt("upLv"); } set { SetInt("upLv", value); } }
		public int num { get { return GetInt("num"); } set { SetInt("num", value); } }
		public int index { get { return GetInt("index"); } set { SetInt("index", value); } }
		/// <summary>
		/// handheldType is a bare int here; which value means a weapon and which a shield is not
		/// set in this class.
		/// </summary>
		public int handheldType { get { return GetInt("handheldType"); } set { SetInt("handheldType", value); } }
	}
}
