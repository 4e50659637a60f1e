namespace GameDataEditor
{
	/// <summary>One equipment slot of a knight: the item's id, level, upgrade level, type and fight force (equipId 0 is empty).</summary>
	public class GDEEquipmentData : GDERecord
	{
		public GDEEquipmentData(string key) : base(key, "Equipment")
		{
		}

		public int equipId { get { return GetInt("equipId"); } set { SetInt("equipId", value); } }
		public int equipLv { get { return GetInt("equipLv"); } set { SetInt("equipLv", value); } }
		public int equipUpLv { get { return GetInt("equipUpLv"); } set { SetInt("equipUpLv", value); } }
		public int equipType { get { return GetInt("equipType"); } set { SetInt("equipType", value); } }
		public int equipFightForce { get { return GetInt("equipFightForce"); } set { SetInt("equipFightForce", value); } }
	}
}
