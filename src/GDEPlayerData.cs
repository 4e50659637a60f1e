/*
 * Gathers the whole player record behind typed properties of four kinds: plain ints, bools and
 * strings through GetInt, GetBool and GetString; int lists through GetList; lists of nested
 * records through GetCustomList; and single nested records through GetCustom. Each property uses a
 * field name string equal to its own name. Every list field has a matching Set_ method that calls
 * SaveList or SaveCustomList with that name, and three nested records plus three lists have Reset_
 * methods built on ResetField.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
	/// <summary>The player's save: currencies, progress, bag contents, buildings and every owned record.</summary>
	public class GDEPlayerData : GDERecord
	{
		/// <summary>
		/// "Player" is the schema name handed to the base together with the key.
		/// </summary>
		public GDEPlayerData(string key) : base(key, "Player")
		{
		}

		/// <summary>
		/// gem and coin are ints; coin and elfStone also have string twins further down, read and
		/// written under separate names, while gem has none.
		/// </summary>
		public int gem { get { return GetInt("gem"); } set { SetInt("gem", value); } }
		public int coin { get { return GetInt("coin"); } set { SetInt("coin", value); } }
		public int elfStone { get { return GetInt("elfStone"); } set { SetInt("elfStone", value); } }
		public int dimension { get { return GetInt("dimension"); } set { SetInt("dimension", value); } }
		public int onlineTime { get { return GetInt("onlineTime"); } set { SetInt("onlineTime", value); } }
		public int mainTargetID { get { return GetInt("mainTargetID"); } set { SetInt("mainTargetID", value); } }
		public int AdsTicketNum { get { return GetInt("AdsTicketNum"); } set { SetInt("AdsTicketNum", value); } }
		public int getCodeTimes { get { return GetInt("getCodeTimes"); } set { SetInt("getCodeTimes", value); } }
		/// <summary>
		/// fixVariableBug is an ordinary int field; this class only passes it through and gives it
		/// no meaning.
		/// </summary>
		public int fixVariableBug { get { return GetInt("fixVariableBug"); } set { SetInt("fixVariableBug", value); } }
		/// <summary>
		/// The five UnlockedNum counts are stored on their own and are not derived from the lengths
		/// of the armors, handhelds, stones, potions or materials lists.
		/// </summary>
		public int armorUnlockedNum { get { return GetInt("armorUnlockedNum"); } set { SetInt("armorUnlockedNum", value); } }
		public int handheldUnlockedNum { get { return GetInt("handheldUnlockedNum"); } set { SetInt("handheldUnlockedNum", value); } }
		public int stoneUnlockedNum { get { return GetInt("stoneUnlockedNum"); } set { SetInt("stoneUnlockedNum", value); } }
		public int potionUnlockedNum { get { return GetInt("potionUnlockedNum"); } set { SetInt("potionUnlockedNum", value); } }
		public int materialUnlockedNum { get { return GetInt("materialUnlockedNum"); } set { SetInt("materialUnlockedNum", value); } }
		/// <summary>
		/// maxPassLevel, maxHutPassLevel and maxMountainPassLv are kept apart, so writing one
		/// leaves the others unchanged; newBestLevel and lastPassLevel are further separate ints.
		/// </summary>
		public int maxPassLevel { get { return GetInt("maxPassLevel"); } set { SetInt("maxPassLevel", value); } }
		public int maxHutPassLevel { get { return GetInt("maxHutPassLevel"); } set { SetInt("maxHutPassLevel", value); } }
		public int maxMountainPassLv { get { return GetInt("maxMountainPassLv"); } set { SetInt("maxMountainPassLv", value); } }
		public int newBestLevel { get { return GetInt("newBestLevel"); } set { SetInt("newBestLevel", value); } }
		public int lastPassLevel { get { return GetInt("lastPassLevel"); } set { SetInt("lastPassLevel", value); } }
		/// <summary>
		/// playerChargeNum and playerConsumeGemNum are separate totals; writing gem does not change
		/// playerConsumeGemNum unless the caller sets it too.
		/// </summary>
		public int playerChargeNum { get { return GetInt("playerChargeNum"); } set { SetInt("playerChargeNum", value); } }
		public int playerConsumeGemNum { get { return GetInt("playerConsumeGemNum"); } set { SetInt("playerConsumeGemNum", value); } }
		/// <summary>
		/// The add fields ending in Perc are whole-number ints with no scaling in this class; any
		/// conversion to a fraction is left to the callers.
		/// </summary>
		public int addHpPerc { get { return GetInt("addHpPerc"); } set { SetInt("addHpPerc", value); } }
		public int addStrPerc { get { return GetInt("addStrPerc"); } set { SetInt("addStrPerc", value); } }
		public int addMpPerc { get { return GetInt("addMpPerc"); } set { SetInt("addMpPerc", value); } }
		public int addMgDmgPerc { get { return GetInt("addMgDmgPerc"); } set { SetInt("addMgDmgPerc", value); } }
		public int addGoldPerc { get { return GetInt("addGoldPerc"); } set { SetInt("addGoldPerc", value); } }
		public bool refreshMainTarget { get { return GetBool("refreshMainTarget"); } set { SetBool("refreshMainTarget", value); } }
		/// <summary>
		/// Five fixed bool flags, one per rare knight, rather than a list; the numbering 1 to 5
		/// exists only in the field names.
		/// </summary>
		public bool rareKnight1Owned { get { return GetBool("rareKnight1Owned"); } set { SetBool("rareKnight1Owned", value); } }
		public bool rareKnight2Owned { get { return GetBool("rareKnight2Owned"); } set { SetBool("rareKnight2Owned", value); } }
		public bool rareKnight3Owned { get { return GetBool("rareKnight3Owned"); } set { SetBool("rareKnight3Owned", value); } }
		public bool rareKnight4Owned { get { return GetBool("rareKnight4Owned"); } set { SetBool("rareKnight4Owned", value); } }
		public bool rareKnight5Owned { get { return GetBool("rareKnight5Owned"); } set { SetBool("rareKnight5Owned", value); } }
		/// <summary>
		/// n_coin and n_elfStone are strings kept beside the int coin and elfStone; nothing here
		/// converts between them, so a caller that updates one side leaves the other as it was.
		/// </summary>
		public string n_coin { get { return GetString("n_coin"); } set { SetString("n_coin", value); } }
		public string n_elfStone { get { return GetString("n_elfStone"); } set { SetString("n_elfStone", value); } }
		/// <summary>
		/// gemConsumEndTime and roleCreateUnixTime are strings, so any time in them is parsed by
		/// the callers, not here.
		/// </summary>
		public string gemConsumEndTime { get { return GetString("gemConsumEndTime"); } set { SetString("gemConsumEndTime", value); } }
		public string kingdomName { get { return GetString("kingdomName"); } set { SetString("kingdomName", value); } }
		public string ZYAccount { get { return GetString("ZYAccount"); } set { SetString("ZYAccount", value); } }
		public string lastGetCodeTimes { get { return GetString("lastGetCodeTimes"); } set { SetString("lastGetCodeTimes", value); } }
		public string lastLoginPhoneNumber { get { return GetString("lastLoginPhoneNumber"); } set { SetString("lastLoginPhoneNumber", value); } }
		public string roleCreateUnixTime { get { return GetString("roleCreateUnixTime"); } set { SetString("roleCreateUnixTime", value); } }
		/// <summary>
		/// heroesOwned is a list of nested GDEHeroData records; the lambda tells GetCustomList how
		/// to build each element from its key, and Set_heroesOwned below is the save call paired
		/// with this field.
		/// </summary>
		public List<GDEHeroData> heroesOwned { get { return GetCustomList("heroesOwned", k => new GDEHeroData(k)); } set { SetCustomList("heroesOwned", value); } }
		/// <summary>
		/// heroesTeam holds plain ints through GetList&lt;int&gt;, not hero records, so a team
		/// member is referred to by a number rather than by the record itself.
		/// </summary>
		public List<int> heroesTeam { get { return GetList<int>("heroesTeam"); } set { SetList("heroesTeam", value); } }
		public List<GDEArmorData> armors { get { return GetCustomList("armors", k => new GDEArmorData(k)); } set { SetCustomList("armors", value); } }
		public List<GDEHandheldData> handhelds { get { return GetCustomList("handhelds", k => new GDEHandheldData(k)); } set { SetCustomList("handhelds", value); } }
		public List<GDEStoneData> stones { get { return GetCustomList("stones", k => new GDEStoneData(k)); } set { SetCustomList("stones", value); } }
		public List<GDEEquipmentData> equipments { get { return GetCustomList("equipments", k => new GDEEquipmentData(k)); } set { SetCustomList("equipments", value); } }
		public List<GDERTMaterialData> materials { get { return GetCustomList("materials", k => new GDERTMaterialData(k)); } set { SetCustomList("materials", value); } }
		public List<GDEPotionData> potions { get { return GetCustomList("potions", k => new GDEPotionData(k)); } set { SetCustomList("potions", value); } }
		public List<GDEEmployerData> employers { get { return GetCustomList("employers", k => new GDEEmployerData(k)); } set { SetCustomList("employers", value); } }
		public List<GDEGoodData> goods { get { return GetCustomList("goods", k => new GDEGoodData(k)); } set { SetCustomList("goods", value); } }
		public List<GDEAchievementData> achievements { get { return GetCustomList("achievements", k => new GDEAchievementData(k)); } set { SetCustomList("achievements", value); } }
		public List<GDENpcData> npcs { get { return GetCustomList("npcs", k => new GDENpcData(k)); } set { SetCustomList("npcs", value); } }
		public List<GDETargetData> targets { get { return GetCustomList("targets", k => new GDETargetData(k)); } set { SetCustomList("targets", value); } }
		public List<GDEJobsData> jobs { get { return GetCustomList("jobs", k => new GDEJobsData(k)); } set { SetCustomList("jobs", value); } }
		public List<GDERelicData> relics { get { return GetCustomList("relics", k => new GDERelicData(k)); } set { SetCustomList("relics", value); } }
		/// <summary>
		/// firstTimePassLvReward and firstTimeChargeStates are int lists with no record type; what
		/// each position means is not set in this class.
		/// </summary>
		public List<int> firstTimePassLvReward { get { return GetList<int>("firstTimePassLvReward"); } set { SetList("firstTimePassLvReward", value); } }
		public List<int> firstTimeChargeStates { get { return GetList<int>("firstTimeChargeStates"); } set { SetList("firstTimeChargeStates", value); } }
		/// <summary>
		/// league, dispatch, forge, decorations, mainTarget, achievementDatas and employeeTeam are
		/// single nested records, each built by its lambda from a key through GetCustom and
		/// replaced whole through SetCustom.
		/// </summary>
		public GDELeagueData league { get { return GetCustom("league", k => new GDELeagueData(k)); } set { SetCustom("league", value); } }
		public GDEDispatchData dispatch { get { return GetCustom("dispatch", k => new GDEDispatchData(k)); } set { SetCustom("dispatch", value); } }
		public GDEForgeData forge { get { return GetCustom("forge", k => new GDEForgeData(k)); } set { SetCustom("forge", value); } }
		public GDEDecorationData decorations { get { return GetCustom("decorations", k => new GDEDecorationData(k)); } set { SetCustom("decorations", value); } }
		/// <summary>
		/// mainTarget is a GDETargetData like the elements of targets, but it is stored under its
		/// own field name, apart from the targets list.
		/// </summary>
		public GDETargetData mainTarget { get { return GetCustom("mainTarget", k => new GDETargetData(k)); } set { SetCustom("mainTarget", value); } }
		public GDEAchievementDataData achievementDatas { get { return GetCustom("achievementDatas", k => new GDEAchievementDataData(k)); } set { SetCustom("achievementDatas", value); } }
		public GDEEmployeeTeamData employeeTeam { get { return GetCustom("employeeTeam", k => new GDEEmployeeTeamData(k)); } set { SetCustom("employeeTeam", value); } }

		/// <summary>
		/// Each Set_ method passes only a field name and the element type to SaveCustomList or
		/// SaveList; the list itself is not an argument, so the name string must match the
		/// property's or a different field is saved.
		/// </summary>
		public void Set_heroesOwned() { SaveCustomList<GDEHeroData>("heroesOwned"); }
		/// <summary>
		/// Int lists use SaveList&lt;int&gt; rather than SaveCustomList, matching how their getters
		/// use GetList&lt;int&gt;.
		/// </summary>
		public void Set_heroesTeam() { SaveList<int>("heroesTeam"); }
		public void Set_armors() { SaveCustomList<GDEArmorData>("armors"); }
		public void Set_handhelds() { SaveCustomList<GDEHandheldData>("handhelds"); }
		public void Set_stones() { SaveCustomList<GDEStoneData>("stones"); }
		public void Set_equipments() { SaveCustomList<GDEEquipmentData>("equipments"); }
		public void Set_materials() { SaveCustomList<GDERTMaterialData>("materials"); }
		public void Set_potions() { SaveCustomList<GDEPotionData>("potions"); }
		public void Set_employers() { SaveCustomList<GDEEmployerData>("employers"); }
		public void Set_goods() { SaveCustomList<GDEGoodData>("goods"); }
		public void Set_achievements() { SaveCustomList<GDEAchievementData>("achievements"); }
		public void Set_npcs() { SaveCustomList<GDENpcData>("npcs"); }
		public void Set_targets() { SaveCustomList<GDETargetData>("targets"); }
		public void Set_jobs() { SaveCustomList<GDEJobsData>("jobs"); }
		public void Set_relics() { SaveCustomList<GDERelicData>("relics"); }
		public void Set_firstTimePassLvReward() { SaveList<int>("firstTimePassLvReward"); }
		public void Set_firstTimeChargeStates() { SaveList<int>("firstTimeChargeStates"); }

		/// <summary>
		/// Reset_dispatch, Reset_decorations and Reset_forge first call ResetField on the field,
		/// then read the record again through its getter and call ResetAll on it, so ResetAll acts
		/// on the record obtained after the field reset.
		/// </summary>
		public void Reset_dispatch() { ResetField("dispatch"); dispatch.ResetAll(); }
		public void Reset_decorations() { ResetField("decorations"); decorations.ResetAll(); }
		public void Reset_forge() { ResetField("forge"); forge.ResetAll(); }
		/// <summary>
		/// The list resets call only ResetField, with no step per element; the remaining fourteen
		/// lists have no Reset_ method in this class.
		/// </summary>
		public void Reset_targets() { ResetField("targets"); }
		public void Reset_npcs() { ResetField("npcs"); }
		public void Reset_jobs() { ResetField("jobs"); }
	}
}
