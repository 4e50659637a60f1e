/*
 * Holds thirteen int settings for the guild, each property passing straight to GetInt or SetInt
 * under a string equal to its name; nothing in the class checks one field against another.
 */
namespace GameDataEditor
{
	/// <summary>The guild: current mine, knight and dispatch limits, hire level and the unlock level of each career.</summary>
	public class GDELeagueData : GDERecord
	{
		public GDELeagueData(string key) : base(key, "League")
		{
		}

		/// <summary>
		/// currentMineID is an id, not a level or a count like the fields that follow.
		/// </summary>
		public int currentMineID { get { return GetInt("currentMineID"); } set { SetInt("currentMineID", value); } }
		/// <summary>
		/// maxKnightNum and maxDispatchNum are stored limits; this class does not compare them with
		/// the knights actually owned or sent.
		/// </summary>
		public int maxKnightNum { get { return GetInt("maxKnightNum"); } set { SetInt("maxKnightNum", value); } }
		public int maxDispatchNum { get { return GetInt("maxDispatchNum"); } set { SetInt("maxDispatchNum", value); } }
		public int maxKnightHireLevel { get { return GetInt("maxKnightHireLevel"); } set { SetInt("maxKnightHireLevel", value); } }
		/// <summary>
		/// One unlockLv field per career, nine in all; adding a career means a new property with
		/// its own field name, since there is no list to extend.
		/// </summary>
		public int unlockLvSoldier { get { return GetInt("unlockLvSoldier"); } set { SetInt("unlockLvSoldier", value); } }
		public int unlockLvMage { get { return GetInt("unlockLvMage"); } set { SetInt("unlockLvMage", value); } }
		public int unlockLvPriest { get { return GetInt("unlockLvPriest"); } set { SetInt("unlockLvPriest", value); } }
		public int unlockLvArcher { get { return GetInt("unlockLvArcher"); } set { SetInt("unlockLvArcher", value); } }
		public int unlockLvPaladin { get { return GetInt("unlockLvPaladin"); } set { SetInt("unlockLvPaladin", value); } }
		public int unlockLvThief { get { return GetInt("unlockLvThief"); } set { SetInt("unlockLvThief", value); } }
		public int unlockLvTramp { get { return GetInt("unlockLvTramp"); } set { SetInt("unlockLvTramp", value); } }
		public int unlockLvElf { get { return GetInt("unlockLvElf"); } set { SetInt("unlockLvElf", value); } }
		public int unlockLvAngel { get { return GetInt("unlockLvAngel"); } set { SetInt("unlockLvAngel", value); } }
	}
}
