/*
 * Keeps ten building levels and one exp total as separate int fields, all read and written through
 * GetInt and SetInt with names matching the properties. Levels and exp are plain numbers here: no
 * level is derived from MainCastleExp in this class.
 */
namespace GameDataEditor
{
	/// <summary>The building levels of the kingdom and the main castle's exp.</summary>
	public class GDEDecorationData : GDERecord
	{
		/// <summary>
		/// "Decoration" is the schema name; GDEPlayerData builds this record through its
		/// decorations property.
		/// </summary>
		public GDEDecorationData(string key) : base(key, "Decoration")
		{
		}

		/// <summary>
		/// The name strings keep the capital first letter of the properties, and a name in any
		/// other case is a different string.
		/// </summary>
		public int WallLv { get { return GetInt("WallLv"); } set { SetInt("WallLv", value); } }
		public int GardenLv { get { return GetInt("GardenLv"); } set { SetInt("GardenLv", value); } }
		public int CongressHallLv { get { return GetInt("CongressHallLv"); } set { SetInt("CongressHallLv", value); } }
		public int KnightResidenceLv { get { return GetInt("KnightResidenceLv"); } set { SetInt("KnightResidenceLv", value); } }
		public int KnightRestaurantLv { get { return GetInt("KnightRestaurantLv"); } set { SetInt("KnightRestaurantLv", value); } }
		public int AltarLv { get { return GetInt("AltarLv"); } set { SetInt("AltarLv", value); } }
		public int StableLv { get { return GetInt("StableLv"); } set { SetInt("StableLv", value); } }
		public int UtilityRoomLv { get { return GetInt("UtilityRoomLv"); } set { SetInt("UtilityRoomLv", value); } }
		public int MageHallLv { get { return GetInt("MageHallLv"); } set { SetInt("MageHallLv", value); } }
		public int TheaterLv { get { return GetInt("TheaterLv"); } set { SetInt("TheaterLv", value); } }
		/// <summary>
		/// MainCastleExp is the only field in this record that is not a level.
		/// </summary>
		public int MainCastleExp { get { return GetInt("MainCastleExp"); } set { SetInt("MainCastleExp", value); } }
	}
}
