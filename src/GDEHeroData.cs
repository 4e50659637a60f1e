/*
 * Maps one owned knight onto a record: ints and strings through GetInt, GetString and their
 * setters, and five equipment slots as nested GDEEquipmentData records through GetCustom and
 * SetCustom. Each property reads or writes under a string equal to its own name. The class holds
 * no logic, so nothing here keeps one field in step with another.
 */
namespace GameDataEditor
{
	/// <summary>One owned knight: id, base star, slot index, state, exp and potion bonuses as Number strings, and its equipped items.</summary>
	public class GDEHeroData : GDERecord
	{
		/// <summary>
		/// "Hero" is the schema name passed to the base; GDEPlayerData builds these records for its
		/// heroesOwned list.
		/// </summary>
		public GDEHeroData(string key) : base(key, "Hero")
		{
		}

		public int id { get { return GetInt("id"); } set { SetInt("id", value); } }
		public int lv { get { return GetInt("lv"); } set { SetInt("lv", value); } }
		public int index { get { return GetInt("index"); } set { SetInt("index", value); } }
		/// <summary>
		/// hashCode is a stored int field, separate from the object's GetHashCode;
		/// CharacterModelController looks a knight up by this kind of hash code through
		/// getHeroIdByHashCode.
		/// </summary>
		public int hashCode { get { return GetInt("hashCode"); } set { SetInt("hashCode", value); } }
		public int state { get { return GetInt("state"); } set { SetInt("state", value); } }
		public int starNumUpgradeTimes { get { return GetInt("starNumUpgradeTimes"); } set { SetInt("starNumUpgradeTimes", value); } }
		public int wakeNum { get { return GetInt("wakeNum"); } set { SetInt("wakeNum", value); } }
		/// <summary>
		/// exp and n_exp are read and written under different names, so writing one through this
		/// class leaves the other as it was; the same holds for fightForce and each potion bonus
		/// beside its n_ twin.
		/// </summary>
		public int exp { get { return GetInt("exp"); } set { SetInt("exp", value); } }
		public int fightForce { get { return GetInt("fightForce"); } set { SetInt("fightForce", value); } }
		public int hpPotionAdd { get { return GetInt("hpPotionAdd"); } set { SetInt("hpPotionAdd", value); } }
		public int mpPotionAdd { get { return GetInt("mpPotionAdd"); } set { SetInt("mpPotionAdd", value); } }
		public int defPotionAdd { get { return GetInt("defPotionAdd"); } set { SetInt("defPotionAdd", value); } }
		public int strPotionAdd { get { return GetInt("strPotionAdd"); } set { SetInt("strPotionAdd", value); } }
		public int mgDamagePotionAdd { get { return GetInt("mgDamagePotionAdd"); } set { SetInt("mgDamagePotionAdd", value); } }
		public string name { get { return GetString("name"); } set { SetString("name", value); } }
		/// <summary>
		/// The n_ fields are strings and this class does no parsing, so a value that is not a valid
		/// number goes to SetString unchecked.
		/// </summary>
		public string n_exp { get { return GetString("n_exp"); } set { SetString("n_exp", value); } }
		public string n_fightForce { get { return GetString("n_fightForce"); } set { SetString("n_fightForce", value); } }
		public string n_hpPotionAdd { get { return GetString("n_hpPotionAdd"); } set { SetString("n_hpPotionAdd", value); } }
		public string n_mpPotionAdd { get { return GetString("n_mpPotionAdd"); } set { SetString("n_mpPotionAdd", value); } }
		public string n_defPotionAdd { get { return GetString("n_defPotionAdd"); } set { SetString("n_defPotionAdd", value); } }
		public string n_strPotionAdd { get { return GetString("n_strPotionAdd"); } set { SetString("n_strPotionAdd", value); } }
		public string n_mgDamagePotionAdd { get { return GetString("n_mgDamagePotionAdd"); } set { SetString("n_mgDamagePotionAdd", value); } }
		/// <summary>
		/// The lambda tells GetCustom how to build a GDEEquipmentData from a key, and the setter
		/// hands the whole slot record to SetCustom. The two hands and the two stones are separate
		/// fields, so a knight has exactly five slots.
		/// </summary>
		public GDEEquipmentData equipedArmor { get { return GetCustom("equipedArmor", k => new GDEEquipmentData(k)); } set { SetCustom("equipedArmor", value); } }
		public GDEEquipmentData equipedMasterHand { get { return GetCustom("equipedMasterHand", k => new GDEEquipmentData(k)); } set { SetCustom("equipedMasterHand", value); } }
		public GDEEquipmentData equipedSlaveHand { get { return GetCustom("equipedSlaveHand", k => new GDEEquipmentData(k)); } set { SetCustom("equipedSlaveHand", value); } }
		public GDEEquipmentData equipedStone1 { get { return GetCustom("equipedStone1", k => new GDEEquipmentData(k)); } set { SetCustom("equipedStone1", value); } }
		public GDEEquipmentData equipedStone2 { get { return GetCustom("equipedStone2", k => new GDEEquipmentData(k)); } set { SetCustom("equipedStone2", value); } }
	}
}
