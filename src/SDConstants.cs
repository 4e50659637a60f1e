/*
 * Holds the game's shared tuning numbers, Unity tag and animation clip names, UI colours, store
 * product identifiers for several sales channels, and the enums for hero, item, building and
 * battle states. Every member is static, so other code reads them as SDConstants.name without the
 * component being on any scene object. The plain fields are static but neither const nor readonly,
 * so an assignment made anywhere at runtime is seen by every later reader. The nested classes hold
 * const ints, which the compiler copies into each place that uses them. Enums without explicit
 * values number their members from zero in declaration order.
 */
using UnityEngine;

public class SDConstants : MonoBehaviour
{
	public static int storeItemsNum = 14;//商品数量
 	//武士朋友最大出战数量
	public static int maxKnightBattleNum = 6;
	public static int npcsNum = 8;//任务NPC数量
    //一次派遣最大骑士数
	public static int maxHireNumPerTime = 9;
	public static int roundTableHeroesNumPerPage = 33;//1个招募页骑士数
	public static int equipNumPerPage = 60;//1个素材锻造页数
	public static int bagMaxNumPerPage = 100;//1个背包页装备数
    //精灵商店补充的练金石数量
	public static int elfStoreStoneNum = 50;
	/// <summary>
	/// With these values, a bag that starts at 12 slots and gains 4 per unlock holds 24 slots after
	/// three unlocks, and reaches bagMaxNumPerPage (100) after 22.
	/// </summary>
	public static int bagItemsStartNum = 12;//背包初始格子数
		//素材背包总量
	public static int materialItemsStartNum = 100;
	public static int bagItemUnlockedNumPerTime = 4;//背包每次解锁开启的数量
	public static int castleUpgradePricePerLevel = 20;//城堡升级每1级钻石花费
	//招募4、5星骑士价格
    public static int hire4_5StarKnightGem = 20;
	/// <summary>
	/// Ten times hire4_5StarKnightGem, so the two gem prices must be changed together if that ratio
	/// is to hold.
	/// </summary>
	public static int hire5StarKnightGem = 200;//招募5星骑士价格
	public static int hire3StarKnightCoin = 10000;//招募3星骑士价格
	public static int materialTypeNum = 100;//素材种类数
	public static float READ_CSV_TIME = 0.1f;//加载表格档时间
    public static int chapterMaxNum = 10;

	//钻石消耗截止时间（早于）yyyyMMddhmmss
	public static string consumeGemEndTime = "20190430000000";

	/// <summary>
	/// Unity tags have to exist in the project's Tag Manager; CompareTag with a string that is not
	/// defined there raises an error instead of returning false.
	/// </summary>
	public static string HERO_TAG = "HERO";//英雄TAG
	public static string ENERMY_TAG = "ENEMY";//敌人TAG
	public static string AUTO_TARGET_TAG = "NONE";//自动锁定目标

	public static int SKILL2_UNLOCK_REQ_STARNUM = 3;//骑士技能2解锁需要的星级
	public static int SKILL3_UNLOCK_REQ_STARNUM = 5;//骑士技能3解锁需要的星级

	public static string AnimName_IDLE = "idle";
	public static string AnimName_DIE = "die";
	public static string AnimName_HURT = "hurt";
	public static string AnimName_WALK = "walk";
	public static string AnimName_JUMP = "jump";
	/// <summary>
	/// Heroes and enemies use different attack clip strings ("attack01" and "attack"), so a lookup
	/// keyed by one will not find the clip named by the other.
	/// </summary>
	public static string AnimName_ATTACK = "attack01";
	public static string AnimName_ATTACK_ENEMY = "attack";
	public static string AnimName_CAST = "cast";
	public static float AnimTime_ATTACK = 0.38f;
	public static float AnimTime_CAST = 0.5f;

	/// <summary>
	/// At 1, any amount multiplied by this ratio is left unchanged.
	/// </summary>
	public static int goldRatio = 1;

	/// <summary>
	/// Color32 takes byte components from 0 to 255; the literals with leading zeros below (000,
	/// 005) are ordinary decimal 0 and 5, because C# has no octal literals.
	/// </summary>
	public static Color32 color_orange = new Color32(255, 166, 0, 255);
	public static Color32 color_blue_dark = new Color32(6, 142, 255, 255);
	public static Color32 color_green = new Color32(24, 243, 000, 255);
	public static Color32 color_blue_light = new Color32(005, 234, 247, 255);
	public static Color32 color_red = new Color32(231, 000, 000, 255);

	public static int sellPriceRatio = 50;//售价倍率

	public static int knightsRefreshSeconds = 600;//骑士刷新时间

	public static float KNIGHTS_MODLE_RATIO = 0.4f;//骑士模型缩放比例
	/// <summary>
	/// 0.6 is 1.5 times the normal 0.4 scale.
	/// </summary>
	public static float KNIGHTS_BIG_MODLE_RATIO = 0.6f;//骑士模型缩放比例

	//任务数量
	public static int trainMissionNum = 5;//红点每日训练任务数
	public static int mainMissionNum = 12;//寻找剧情任务


	public static int missionRefreshDuration = 30;//骑士任务每30秒刷新1次英雄任务队列

	/// <summary>
	/// The generic list, the gp list and the ios list number the same products differently:
	/// doublecoin is product_10 here but product_gp_5 below, so an index valid in one list cannot
	/// be reused in another.
	/// </summary>
	public static string product_1 = "com.elrivik.infiniteknights.gem50";
	public static string product_2 = "com.elrivik.infiniteknights.gem300";
	public static string product_3 = "com.elrivik.infiniteknights.gem800";
	public static string product_4 = "com.elrivik.infiniteknights.gift1";
	public static string product_5 = "com.elrivik.infiniteknights.gift2";
	public static string product_6 = "com.elrivik.infiniteknights.gift3";
	public static string product_7 = "com.elrivik.infiniteknights.gift4";
	public static string product_8 = "com.elrivik.infiniteknights.gift5";
	public static string product_9 = "com.elrivik.infiniteknights.gift6";
	public static string product_10 = "com.elrivik.infiniteknights.doublecoin";
	public static string product_11 = "com.elrivik.infiniteknights.fond";
	public static string product_12 = "com.elrivik.infiniteknights.summon";
	public static string product_13 = "com.elrivik.infiniteknights.giftdaily";
	public static string product_14 = "com.elrivik.infiniteknights.gem68";
	public static string product_15 = "com.elrivik.infiniteknights.gem98";
	public static string product_16 = "com.elrivik.infiniteknights.gem328";
	public static string product_17 = "com.elrivik.infiniteknights.gem648";

	/// <summary>
	/// Twelve entries, with a single "gift" id where the list above has six numbered gift ids.
	/// </summary>
	public static string product_gp_1 = "com.elrivik.infiniteknights.gem50";
	public static string product_gp_2 = "com.elrivik.infiniteknights.gem300";
	public static string product_gp_3 = "com.elrivik.infiniteknights.gem800";
	public static string product_gp_4 = "com.elrivik.infiniteknights.gift";
	public static string product_gp_5 = "com.elrivik.infiniteknights.doublecoin";
    public static string product_gp_6 = "com.elrivik.infiniteknights.fond";
    public static string product_gp_7 = "com.elrivik.infiniteknights.summon";
    public static string product_gp_8 = "com.elrivik.infiniteknights.giftdaily";
	public static string product_gp_9 = "com.elrivik.infiniteknights.gem68";
	public static string product_gp_10 = "com.elrivik.infiniteknights.gem98";
	public static string product_gp_11 = "com.elrivik.infiniteknights.gem328";
	public static string product_gp_12 = "com.elrivik.infiniteknights.gem648";

	/// <summary>
	/// The ios ids drop the long prefix and include entries found in neither other list, such as
	/// subscribe, package1 to package3 and monthcard.
	/// </summary>
	public static string product_ios_1 = "knights.gem50";
	public static string product_ios_2 = "knights.gem300";
	public static string product_ios_3 = "knights.gem800";
	public static string product_ios_4 = "knights.gift";
	public static string product_ios_5 = "knights.subscribe";
	public static string product_ios_6 = "knights.package1";
	public static string product_ios_7 = "knights.package2";
	public static string product_ios_8 = "knights.package3";
    public static string product_ios_9 = "knights.doublegold";
    public static string product_ios_10 = "knights.monthcard";
	public static string product_ios_11 = "knights.fond";
    public static string product_ios_12 = "knights.summon";
    public static string product_ios_13 = "knights.giftdaily";
	public static string product_ios_14 = "knights.gem68";
	public static string product_ios_15 = "knights.gem98";
	public static string product_ios_16 = "knights.gem328";
	public static string product_ios_17 = "knights.gem648";

    public static string CURR_VERSION_CODE = "20180913";//当前版本号

	public static int BUTTON_SOUND_CONFIRM = 1;

	// Sorting orders passed where a popout's int sortingoder is taken, 901 as every other caller.
	public static class CommonAlertType
	{
		public const int ErrorAlert = 901;
	}

	public static class PopoutWindowActionType
	{
		/// <summary>
		/// Both action codes equal 901, so a switch that uses both as case labels will not compile,
		/// and a receiver cannot tell them apart by value.
		/// </summary>
		public const int TRAIN_KNIGHT = 901;
		public const int WAKE_KNIGHT_INFO = 901;
	}

	// Hero state codes saved in GDEHeroData.state: 0 idle; 1 battle; 2 dispatch; 3 mission; 4 employ.
	public enum HeroState
	{
		/// <summary>
		/// Reordering or inserting members shifts the implicit integers, which would change what
		/// already saved state numbers mean.
		/// </summary>
		Idle,
		Battle,
		Dispatch,
		Mission,
		StayInTavern
	}

	public enum DimensionType
	{
		/// <summary>
		/// Explicit values make these enums independent of member order.
		/// </summary>
		Main = 0
	}

	// Guide targets sit on NPCs 3 to 7.
	public enum JobType
	{
		Alloy = 3
	}

	public enum CharacterModelType
	{
		/// <summary>
		/// Numbering starts at zero, so CharacterModelTypeN has the integer value N - 1; 22 members
		/// cover 0 to 21.
		/// </summary>
		CharacterModelType1,
		CharacterModelType2,
		CharacterModelType3,
		CharacterModelType4,
		CharacterModelType5,
		CharacterModelType6,
		CharacterModelType7,
		CharacterModelType8,
		CharacterModelType9,
		CharacterModelType10,
		CharacterModelType11,
		CharacterModelType12,
		CharacterModelType13,
		CharacterModelType14,
		CharacterModelType15,
		CharacterModelType16,
		CharacterModelType17,
		CharacterModelType18,
		CharacterModelType19,
		CharacterModelType20,
		CharacterModelType21,
		CharacterModelType22
	}

	public enum KnightSelectType{
		Battle,
		Dispatch,
		Mission,
		Recruit,
		All,
		UsePotion,
		Train,
		TrainConsume,
		StarUp,
		Wake
	}

	public enum BuildingType{
		Wall,
		Garden,
		CongressHall,
		KnightResidence,
		KnightRestaurant,
		Altar,
		Stable,
		UtilityRoom,
		MageHall,
		Theater
	}

	//广告弹窗类型
	public enum BannerAdsType{
		BackToHomeScene
	}

	public enum InterstitialAdsType{
		BackToHomeScene
	}

	public enum CharacterType{
		Hero,
		Enemy
	}

	public enum StateType{
		Idle,
		Action,
		Hurt,
		Die
	}

	public enum ChannelType{
		IOS,
		OFFICIAL,
		TAPTAP,
		GP,
		ADSONLY,
		OBMELIO
	}

	public enum GameType
	{
		Normal,
		Hut,
		Mountain
	}

	public enum CareerType{
		/// <summary>
		/// The first nine members match CharacterAnimType name for name and in the same order, so
		/// an int cast between the two keeps the name; CharacterAnimType.Enemy (9) has no
		/// counterpart here.
		/// </summary>
		Soldier,//无畏战士
		Mage,//魔导士
		Priest,//牧师
		Archer,//女王射手
		Paladin,//圣殿骑士
		Thief,//暗影剑士
		Tramp,//落魄剑士
		Elf,//精灵
		Angel//天使
	}

	public enum CharacterAnimType{
		Soldier,//无畏战士
		Mage,//魔导士
		Priest,//牧师
		Archer,//女王射手
		Paladin,//圣殿骑士
		Thief,//暗影剑士
		Tramp,//落魄剑士
		Elf,//精灵
		Angel,//天使
		Enemy//敌人
	}

	public enum AdsRewardType{
		REVIVE,
		DOUBLECOIN,
		COIN500,
		Gem5,
		Gem10,
		Gem100,
		Gem500,
		Gem1000,
		KnightsRefresh,//刷新骑士
		GoodsRefresh,//刷新铁匠铺
		RandomEquip,//免费购买神装
		FreeCoin,//赌场免费开箱
		UpgadeEquip,//免费强化神装
		DAILYREWARD
	}

	public enum ItemsType{
		Hero,
		Armor,
		Sword,
		Shield,
		Stone
	}
		
	public enum BagItemsType{
		/// <summary>
		/// Sword is 3 here but 1 in StoreEquipType and 2 in ItemsType, so values of these enums
		/// cannot be cast into one another by number.
		/// </summary>
		Equip,//随机装备
		Armor,//装备-盔甲
		Handheld,//装备-手持
		Sword,//武器
		Shield,//盾牌
		Stone,//练金石
		Prop,//道具
		Material,//材料
	}

	public enum StoreEquipType{
		Armor,//装备-盔甲
		Sword,//武器
		Shield,//盾牌
		Stone//练金石
	}

	//骑士状态类型
	public enum KnightStatusType{
		Idle,//空闲
		Battle//出战in队伍
	}

	public enum NovinceGiftType{
		NovinceGiftType1,//1级礼包
		NovinceGiftType2,//8级礼包
		NovinceGiftType3//19级礼包
	}

	public enum UnlockItemType{
		Handheld,//手持装备
		Armor,//盔甲
		Stone,//练金石
		Potion,//血药
		Material//材料
	}

	public enum MineType{
		WoodMine,//木材
		StoneMine,//石矿
		CopperMine//铜矿
	}
	public enum EquipType{
		/// <summary>
		/// Armor, Handheld and Stone are 0, 1 and 2 here, in ForgeType and in BonusType; after that
		/// ForgeType has Potion at 3 while BonusType has Gold at 3.
		/// </summary>
		Armor,//装备-盔甲
		Handheld,//装备-手持
		Stone,//练金石
	}
    public enum HandheldType{
        Sword,//剑
        Knife,//刺客单刀
        Wand,//法师法杖
        Bow,//弓
        Gun,//枪
        Shield,//盾牌
        MagicBall,//魔法球
        /// <summary>
        /// UnEquiped is the last member of each equipment subtype enum, so its number differs: 7
        /// here, 3 in ArmorType and StoneType.
        /// </summary>
        UnEquiped//装备手
    }
	public enum ArmorType
	{
		LightArmor,//轻甲
		HeavyArmor,//重甲
		LeatherArmor,//皮甲
		UnEquiped
	}
	public enum StoneType{
		Stone1,//c类练金石
		Stone2,//b类练金石
		Stone3,//a类练金石
		UnEquiped
	}

	public enum NPCState{
		Idle,
		/// <summary>
		/// Listed in the order an NPC's mission moves through, from available to dispatched to
		/// done.
		/// </summary>
		MissionCanDispatch,//可派遣
		MissionDispatched,//已派遣 任务中
		MissionDone,//已完成
	}

	public enum SignUpType{
		Gold,//签到金币
		Gem,//钻石
		Knight,//骑士
		ElfStone//练金石
	}

	public enum ForgeType{
		Armor,//装备-盔甲
		Handheld,//装备-手持
		Stone,//练金石
		Potion,//血药
		Material,//材料
		Gem,//宝石
		WakeStone//唤醒石
	}
	//BossBattle 
	public enum BonusType{
		Armor,//装备-盔甲
		Handheld,//装备-手持
		Stone,//练金石
		Gold,//金币
		Potion,//血药
		Gem,//宝石
		SpeedX5
	}

	public enum RageType{
		/// <summary>
		/// In each of these status enums, None or Normal is 0, so a freshly created or
		/// default-valued field starts in the unaffected state.
		/// </summary>
		None,
		Rage
	}

	public enum HideType{
		None,
		Hide
	}

	public enum TauntType{
		None,
		Taunt
	}

	public enum BlindType{
		None,
		Blind
	}

	public enum SleepType{
		None,
		Sleep
	}

	public enum DefenseType{
		None,
		Defense,
		/// <summary>
		/// The only status enum with three levels.
		/// </summary>
		SuperDefense
	}

	public enum HpAddType{
		None,
		AddHp
	}

	public enum MpAddType{
		None,
		AddMp
	}

	public enum HealthType{
		Normal,
		Poisoning
	}
    //BOSS战
    public enum HeroType
    {
        /// <summary>
        /// The order differs from CareerType: HeroType.Mage is 0 while CareerType.Mage is 1, so
        /// casting between the two by number changes the career.
        /// </summary>
        Mage,//魔导士
        Soldier,//无畏战士
        Thief,//暗影剑士
        Healer,//牧师
        Knight,//圣殿骑士
    }
    //王国地块类型
    public enum JobsType{
		/// <summary>
		/// Six members, numbered 0 to 5.
		/// </summary>
		JobsType1,
		JobsType2,
		JobsType3,
		JobsType4,
		JobsType5,
		JobsType6
	}
}
