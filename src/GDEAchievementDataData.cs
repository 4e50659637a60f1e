/*
 * Holds twelve int counters in one record, each property reading with GetInt and writing with
 * SetInt under a string equal to its own name. The class does no counting itself, so raising a
 * total through this class means calling its setter with the new value.
 */
namespace GameDataEditor
{
	/// <summary>The running totals the achievements count.</summary>
	public class GDEAchievementDataData : GDERecord
	{
		/// <summary>
		/// The key is handed to the base together with "AchievementData", the schema name; every
		/// record type in these files passes its own schema string the same way.
		/// </summary>
		public GDEAchievementDataData(string key) : base(key, "AchievementData")
		{
		}

		/// <summary>
		/// The string argument, not the property name, decides which field is read or written, so
		/// renaming a property leaves its field unchanged, but editing the string points it at
		/// another field.
		/// </summary>
		public int login { get { return GetInt("login"); } set { SetInt("login", value); } }
		public int killEnemy { get { return GetInt("killEnemy"); } set { SetInt("killEnemy", value); } }
		public int killBoss { get { return GetInt("killBoss"); } set { SetInt("killBoss", value); } }
		public int forgeEquip { get { return GetInt("forgeEquip"); } set { SetInt("forgeEquip", value); } }
		public int forgePotion { get { return GetInt("forgePotion"); } set { SetInt("forgePotion", value); } }
		public int usePotion { get { return GetInt("usePotion"); } set { SetInt("usePotion", value); } }
		public int ownKnight { get { return GetInt("ownKnight"); } set { SetInt("ownKnight", value); } }
		public int ownKnightFightForce { get { return GetInt("ownKnightFightForce"); } set { SetInt("ownKnightFightForce", value); } }
		public int ownEquip { get { return GetInt("ownEquip"); } set { SetInt("ownEquip", value); } }
		public int finishTarget { get { return GetInt("finishTarget"); } set { SetInt("finishTarget", value); } }
		public int earnGold { get { return GetInt("earnGold"); } set { SetInt("earnGold", value); } }
		public int earnGem { get { return GetInt("earnGem"); } set { SetInt("earnGem", value); } }
	}
}
