using UnityEngine;

/// <summary>
/// The stat block of a hero, an enemy, a piece of equipment or a relic. initHeroData works out a
/// hero's stats from its base values, level, stars and awakenings; initData takes an item's stats
/// as they are.
/// </summary>
public class SDBasicProperty : MonoBehaviour
{
	public SDConstants.CareerType careerType;
	public int LEVEL;
	public int starNum;
	public int wakeNum;
	public int upLv;

	public Number HP = Number.Zero;
	public Number STR = Number.Zero;
	public Number MP = Number.Zero;
	public Number MGDamage = Number.Zero;
	public Number GoldRate = Number.Zero;
	public Number HPRegenPerTurn = Number.Zero;

	public int DEF;
	public int SPEED;
	public int CRI;
	public int CRIDmg;
	public int DODGE;
	public int DmgReduction;
	public int DmgReflection;
	public int MGRate;

	public int ID;
	public string Name = string.Empty;

	/// <summary>
	/// HP, STR, MP, magic damage and HP regeneration grow by 10% a level above 1, by 10% a star above
	/// 1 and by 10% an awakening; the other stats are the base values.
	/// </summary>
	public void initHeroData(SDConstants.CareerType career, int level, int starNum, Number hp, Number str, int def, int speed, int cri, int criDmg, int dodge, int dmgReduction, int dmgReflection, Number goldRate, Number mgDamage, int mgRate, Number mp, Number hpRegenPerTurn, int heroId, string name, int wakeNum)
	{
		float growth = (1 + (level - 1) * 0.1f) * (1 + (starNum - 1) * 0.1f) * (1 + wakeNum * 0.1f);
		initData(0, hp * growth, str * growth, def, speed, cri, criDmg, dodge, dmgReduction, dmgReflection, goldRate, mgDamage * growth, mgRate, mp * growth, hpRegenPerTurn * growth, heroId, name, 0);
		careerType = career;
		LEVEL = level;
		this.starNum = starNum;
		this.wakeNum = wakeNum;
	}

	/// <summary>
	/// An item's stats as they are; the last argument is not used.
	/// </summary>
	public void initData(int upLv, Number hp, Number str, int def, int speed, int cri, int criDmg, int dodge, int dmgReduction, int dmgReflection, Number goldRate, Number mgDmg, int mgRate, Number mp, Number hpRegenPerTurn, int id, string name, int unused)
	{
		this.upLv = upLv;
		HP = hp;
		STR = str;
		DEF = def;
		SPEED = speed;
		CRI = cri;
		CRIDmg = criDmg;
		DODGE = dodge;
		DmgReduction = dmgReduction;
		DmgReflection = dmgReflection;
		GoldRate = goldRate;
		MGDamage = mgDmg;
		MGRate = mgRate;
		MP = mp;
		HPRegenPerTurn = hpRegenPerTurn;
		ID = id;
		Name = name;
	}

	/// <summary>
	/// An empty slot: every stat 0.
	/// </summary>
	public void initDataEmpty()
	{
		initData(0, Number.Zero, Number.Zero, 0, 0, 0, 0, 0, 0, 0, Number.Zero, Number.Zero, 0, Number.Zero, Number.Zero, 0, string.Empty, 0);
	}

	/// <summary>
	/// Scales HP, STR, MP and magic damage by the player's percentage bonuses.
	/// </summary>
	public void addRelicEffect()
	{
		HP = HP * (1 + (PersistentSingleton<SDDataManager>.Instance.getHpPerc() / 100f));
		STR = STR * (1 + (PersistentSingleton<SDDataManager>.Instance.getStrPerc() / 100f));
		MP = MP * (1 + (PersistentSingleton<SDDataManager>.Instance.getMpPerc() / 100f));
		MGDamage = MGDamage * (1 + (PersistentSingleton<SDDataManager>.Instance.getMgDmgPerc() / 100f));
	}
}
