/*
 * Exposes a saved target record as typed properties, with the ids and counts as ints and the
 * target and mission kinds as strings, each passed to GDERecord under a key equal to its name.
 */
namespace GameDataEditor
{
	/// <summary>One target (quest) or the main target: ids, mission kind and progress.</summary>
	public class GDETargetData : GDERecord
	{
		/// <summary>
		/// Passes the caller's key with the fixed type name "Target" to the base.
		/// </summary>
		public GDETargetData(string key) : base(key, "Target")
		{
		}

		public int id { get { return GetInt("id"); } set { SetInt("id", value); } }
		public int NPCID { get { return GetInt("NPCID"); } set { SetInt("NPCID", value); } }
		public int targetNum { get { return GetInt("targetNum"); } set { SetInt("targetNum", value); } }
		public int targetID { get { return GetInt("targetID"); } set { SetInt("targetID", value); } }
		public string targetType { get { return GetString("targetType"); } set { SetString("targetType", value); } }
		public string missionType { get { return GetString("missionType"); } set { SetString("missionType", value); } }
	}
}
